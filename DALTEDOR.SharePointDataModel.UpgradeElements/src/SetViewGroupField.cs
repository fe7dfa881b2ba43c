/*
 * Sets the fields a named view is grouped by. It saves the view's query string before the change
 * and writes it back on rollback. There is no default-view fallback, so ViewTitle must name an
 * existing view.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Sets a field by which the view is grouped.
    /// </summary>
    public class SetViewGroupField : ViewUpgradeElement
    {
        #region Properties

        public string ViewTitle { get; set; }

        public FieldReference[] GroupFieldInternalNames { get; set; }
        
        #endregion

        #region Private members

        /// <summary>
        /// Same key text as in SetOrderByField. IDictionary.Add throws on a duplicate key, so the
        /// two elements cannot both store into one context dictionary.
        /// </summary>
        const string ViewQueryKey = "ViewQuery";        

        private SPView GetListView(SPList list)
        {
            return list.Views[ViewTitle];
        }
        #endregion

        #region View upgrade element methods

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {            
            SPView viewToModify = GetListView(list);            
            // Grouping is part of the view query, and rollback restores the whole saved query
            // through SetViewQuery.
            context.Add(ViewQueryKey, viewToModify.Query);
            listViewService.SetGroupFields(web, viewToModify, GroupFieldInternalNames);
            
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            SPView viewToModify = GetListView(list);
            listViewService.SetViewQuery(web, viewToModify, (string)context[ViewQueryKey]);
        }
        #endregion
    }
}
