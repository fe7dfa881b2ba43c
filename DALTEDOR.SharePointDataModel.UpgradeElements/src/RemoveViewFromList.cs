/*
 * Deletes a view, found by title, from a list after keeping the SPView object in the context
 * dictionary. On rollback it adds a new view built from the stored view's title, fields, query,
 * row limit, paging and default flag. If the view is missing, both Apply and Rollback do nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
    public class RemoveViewFromList : ViewUpgradeElement {

        private const string oldViewKey = "OldView";

        public RemoveViewFromList(){}

        public RemoveViewFromList(ListDefinition list) : base(list){ }
        public RemoveViewFromList(ListDefinition list, string viewTitle) : base(list) {
            ViewTitle = viewTitle;
        }

        public string ViewTitle { get; set; }

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {            
            SPView oldView;
            try {
                // The Views indexer throws ArgumentException when no view has this title. That
                // case counts as nothing to remove, and nothing is stored in the context.
                oldView = list.Views[ViewTitle];
            } catch (ArgumentException) {
                return;
            }
            // The view is stored before deletion so Rollback can still read its settings.
            context.Add(oldViewKey, oldView);
            listViewService.DeleteView(web, list, ViewTitle);
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            if (!context.ContainsKey(oldViewKey)) return;
            SPView oldView = ((SPView)context[oldViewKey]);            
            // Rollback creates a new view instead of restoring the old one, so only these six
            // settings carry over.
            list.Views.Add(oldView.Title, oldView.ViewFields.ToStringCollection(), oldView.Query, oldView.RowLimit, oldView.Paged, oldView.DefaultView);
        }
    }

}
