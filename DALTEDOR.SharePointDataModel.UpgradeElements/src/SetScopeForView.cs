/*
 * Sets the scope of a list view and can restore the earlier scope. The view is the one named by
 * ViewName, or the list's default view when the name is null or empty. Apply saves the old scope
 * in the shared context before it updates the view, and Rollback reads that value back and writes
 * it to the view.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetScopeForView:IUpgardeElement
    {
        public string ListInternalName { get; set; }

        public bool IsLibrary { get; set; }

        public string ViewName { get; set; }

        public SPViewScope Scope { get; set; }

        private ListService listService = new ListService();

        private ListViewService listViewService = new ListViewService();

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            listService.IsLibrary = IsLibrary;
            var list = listService.GetList(web, ListInternalName);

            // The same lookup rule is used in Rollback, so both calls reach the same view as long
            // as ViewName is unchanged.
            var view = (!String.IsNullOrEmpty(ViewName))? list.Views[ViewName]: list.DefaultView;

            // The fixed "Scope" key is set through the indexer, so another element using this
            // context could replace the saved value.
            context["Scope"] = view.Scope;

            view.Scope = Scope;
            // The flag is raised only for the Update call and lowered after it.
            web.AllowUnsafeUpdates = true;
            view.Update();
            web.AllowUnsafeUpdates = false;
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            listService.IsLibrary = IsLibrary;
            var list = listService.GetList(web, ListInternalName);

            var view = (!String.IsNullOrEmpty(ViewName)) ? list.Views[ViewName] : list.DefaultView;

            // Throws KeyNotFoundException if Apply did not save a scope in this context.
            view.Scope = (SPViewScope)context["Scope"];
            web.AllowUnsafeUpdates = true;
            view.Update();
            web.AllowUnsafeUpdates = false;
        }
    }
}
