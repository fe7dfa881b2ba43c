/*
 * Replaces the CAML query of a list view, found by title, and restores the earlier query on
 * rollback. Apply saves the view's current query in the shared context before it writes the new
 * one, and Rollback writes that saved text back. The constructors take the query either as a
 * string or as a Query object turned into a string.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.Caml;


namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class ChangeListViewQuery: ViewUpgradeElement
    {
        public String Query { get; set; }

        public String ListViewTitle { get; set; }

        #region Constructor
        public ChangeListViewQuery()
        {

        }

        /// <summary>
        /// The base class's properties are set directly, so the list is resolved by this name and
        /// library flag.
        /// </summary>
        public ChangeListViewQuery(ListDefinition listDefinition, string viewTitle, string query)
        {
            ListInternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
            Query = query;
            ListViewTitle = viewTitle;
        }

        public ChangeListViewQuery(ListDefinition listDefinition, string viewTitle, Query query)
        {
            ListInternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
            // The Query object is turned into its string form once, here; later changes to that
            // object have no effect.
            Query = query.ToString();
            ListViewTitle = viewTitle;
        }
        #endregion

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, Object> context)
        {
            var view = list.Views[ListViewTitle];
            // The fixed "view" key is set through the indexer, so a later element using the same
            // context overwrites it.
            context["view"] = view.Query;//Store the old query
            listViewService.SetViewQuery(web, view, Query);
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, Object> context)
        {
            // The view is looked up by title again, so the title must be unchanged since Apply.
            var view = list.Views[ListViewTitle];
            listViewService.SetViewQuery(web, view, (String)context["view"]);
        }
    }
}
