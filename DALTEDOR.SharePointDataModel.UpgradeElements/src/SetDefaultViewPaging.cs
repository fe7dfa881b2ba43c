using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Represents a default view paging upgrade element. This element enable/ disabled default list view
    /// paging and set view paging limit.
    /// </summary>
    /// <remarks>
    /// Example:
    /// 
    /// <code>
    /// this.UpgradeElements.Insert(0,new SetDefaultViewPaging() { IsPaged = true, RowLimit = 60 } );
    /// </code>
    /// </remarks>
    public class SetDefaultViewPaging:ViewUpgradeElement        
    {
        #region Constructor
        public SetDefaultViewPaging()
        {
            IsPaged = true;
            RowLimit = 30;
        }
        #endregion

        #region Methods

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            listViewService.SetDefaultViewPaging(web, list, IsPaged, RowLimit);
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
        }

        #endregion

        #region Properties

        public bool IsPaged { get; set; }

        public uint RowLimit { get; set; }

        #endregion
        
               
    }
}
