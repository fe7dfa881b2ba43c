/*
 * Sets the fields a list view is ordered by. It saves the view's whole query string in the context
 * dictionary and writes it back on rollback. An empty ViewTitle targets the list's default view.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetOrderByField : ViewUpgradeElement
    {
        public string ViewTitle { get; set; }

        public FieldReference[] OrderByFieldsReference { get; set; }
        const string ViewQueryKey = "ViewQuery";

        /// <summary>
        /// Apply and Rollback both resolve the view here, so they address the same view as long as
        /// ViewTitle does not change.
        /// </summary>
        private SPView GetListView(SPList list)
        {
            return string.IsNullOrEmpty(ViewTitle) ? list.DefaultView : list.Views[ViewTitle];
        }

        protected override void ApplyViewSettings(Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, System.Collections.Generic.IDictionary<string, object> context)
        {
            SPView viewToModify = GetListView(list);
            // The whole query is saved, so rollback through SetViewQuery also sets every other
            // clause of the query back to its saved text.
            context.Add(ViewQueryKey, viewToModify.Query);
            listViewService.SetOrderByFields(web, viewToModify, OrderByFieldsReference);
        }

        protected override void RollbackViewSettings(Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, System.Collections.Generic.IDictionary<string, object> context)
        {
            SPView viewToModify = GetListView(list);
            listViewService.SetViewQuery(web, viewToModify, (string)context[ViewQueryKey]);
        }
    }
}
