/*
 * Web part for a birthday list that carries one shared, editable setting: whether to show the
 * nearest date when the current week has no birthdays. OnInit builds the child controls and wires
 * Page_Load, which then hands the setting to page script through a hidden field.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.WebControls;

namespace DALTEDOR.Phones.DaltedorBirthday
{
    [ToolboxItemAttribute(false)]
    public partial class DaltedorBirthday : WebPart
    {
        private bool _isAlwaysShowBirthday;
        
        public DaltedorBirthday()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Must run after base.OnInit so that hiddenProp exists and Page_Load is subscribed
            // before the Load stage.
            InitializeControl();
        }

        [Category("Портал")]
        [WebBrowsable(true)]
        [WebDisplayName("При отсутствии Дней рождений на этой неделе показывать ближайшую дату")]
        [Personalizable(PersonalizationScope.Shared)]
        [DefaultValue(false)]
        public bool isAlwaysShowBirthday
        {
            get { return _isAlwaysShowBirthday; }
            set { _isAlwaysShowBirthday = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Page script reads this field, so the setting reaches it as "1" or "0", not as "true"
            // or "false".
            hiddenProp.Value = _isAlwaysShowBirthday ? "1" : "0";
        }
    }
}
