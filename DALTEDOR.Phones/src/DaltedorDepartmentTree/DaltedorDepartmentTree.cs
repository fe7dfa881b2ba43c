/*
 * Web part that renders a department tree with an inline search box. OnInit builds the child
 * controls and subscribes Page_Load. Page_Load fills TreeDataLiteral with the tree markup from
 * DepartmentTreeDataService unless the org chart is hidden. It then data-binds, which is what
 * writes TreeOpenDepth into the page's getTreeOpenDepthValue script function.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.Phones.BL.Service;

namespace DALTEDOR.Phones.DaltedorDepartmentTree
{
    [ToolboxItemAttribute(false)]
    public partial class DaltedorDepartmentTree : WebPart
    {
        private int treeOpenDepth;

        public DaltedorDepartmentTree()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeControl();
        }

        protected void Page_Load(object sender, EventArgs e)
        {           
            if(IsHideOrgChart != true)
            {
                TreeDataLiteral.Text = TreeService.Get(SPContext.Current.Web, false);
            }

            // The script block's DataBinding handler, which emits TreeOpenDepth, runs only during
            // a DataBind call.
            DataBind(); //видимо чтобы мерджалось с полями из разметки
        }

        public DepartmentTreeDataService TreeService
        {
            get
            {
                // Each read of this property creates a new service instance, so no state carries
                // over between calls.
                return new DepartmentTreeDataService();
            }
        }

        [Category("Портал")]
        [WebBrowsable(true)]
        [WebDisplayName("Скрыть организационную структуру")]
        [Personalizable(PersonalizationScope.Shared)]
        public bool IsHideOrgChart { get; set; }

        [Category("Портал")]
        [WebBrowsable(true)]
        [WebDisplayName("Количество раскрытых уровней дерева при загрузке")]
        [Personalizable(PersonalizationScope.Shared)]
        public int TreeOpenDepth
        {
            get
            {
                // Zero is treated as unset. A stored 0 therefore reads back as 2, and a depth of
                // zero cannot be configured.
                if (treeOpenDepth == 0)
                {
                    treeOpenDepth = 2;
                }
                return treeOpenDepth;
            }
            set { treeOpenDepth = value; }
        }
    }
}
