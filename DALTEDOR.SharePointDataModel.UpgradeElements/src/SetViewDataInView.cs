/*
 * Replaces the ViewData of a named view and restores the previous ViewData on rollback, passing it
 * through the context dictionary under one key.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetViewDataInView:ViewUpgradeElement
    {
        #region Members

        const string oldDataViewKey = "DataViewFromOldView";

        #endregion

        #region Properties

        public string ViewTitle { get; set; }
        public string ViewData { get; set; }

        #endregion

        #region Methods

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {            
            // The Views indexer is used without a check, so ViewTitle must name an existing view.
            SPView view = list.Views[ViewTitle];                
            // Saved before the change so Rollback writes back exactly the prior value.
            context.Add(oldDataViewKey, view.ViewData);
            listViewService.SetViewData(web, view, ViewData);
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {            
            SPView view = list.Views[ViewTitle];
            listViewService.SetViewData(web, view, (string)context[oldDataViewKey]);
        }

        #endregion        
    }
}
