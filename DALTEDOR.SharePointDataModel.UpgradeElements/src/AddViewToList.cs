/*
 * Creates a list view and deletes it on rollback. The view's query comes from ViewQuery or,
 * without one, from a base view, and its fields come from FieldsInternalNames or from that base
 * view. After creation it sets the row limit, paging, scope and JSLink and saves the view. Apply
 * stores the display name in the shared context, and Rollback deletes the view named there.
 */
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;
using System.Linq;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddViewToList : ViewUpgradeElement 
    {
        public string ViewInternalName { get; set; }

        public string[] FieldsInternalNames { get; set; }

        public bool IsDefault { get; set; }

        public Query ViewQuery { get; set; }

        public string DisplayName { get; set; }

        public uint RowLimit { get; set; }

        public string BaseViewName { get; set; }

        public SPViewScope ViewScope { get; set; }

        public string JSLink { get; set; }

        public bool Paged { get; set; }

        public AddViewToList()
        {
            Paged = true;
        }

        public AddViewToList(ListDefinition listDefinition, 
            string viewInternalName,
            string viewDisplayName,
            params ColumnDefinition[] columnDefinitions)
        {
            ListInternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
            ViewInternalName = viewInternalName;
            DisplayName = viewDisplayName;
            // An empty params list gives an empty array, not null, so Apply creates the view with
            // no fields instead of copying the base view's fields.
            FieldsInternalNames = columnDefinitions.Select(columnDefinition => columnDefinition.InternalName).ToArray();
            Paged = true;
        }

        private const string ViewNameKey = "ViewName";

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // Stored before the view is created. The key is fixed, so IDictionary.Add throws if
            // this context already holds a view name.
            context.Add(ViewNameKey, DisplayName);

            SPView view;
            if (ViewQuery != null)
            {
                view = listViewService.CreateNewView(web, list, ViewQuery, ViewInternalName, FieldsInternalNames, IsDefault,
                    DisplayName);
            }
            else
            {
                // When IsViewExist reports no view named BaseViewName, the list's default view
                // supplies the query.
                var baseView = listViewService.IsViewExist(list, BaseViewName) ? list.Views[BaseViewName] : list.DefaultView;
                if (FieldsInternalNames != null)
                {
                   view = listViewService.CreateNewView(web, list, baseView.Query, ViewInternalName,
                        FieldsInternalNames, IsDefault, DisplayName);
                }
                else
                    view = listViewService.CreateNewView(web, list, baseView.Query, ViewInternalName,
                        baseView.ViewFields, IsDefault, DisplayName);

            }
            // A RowLimit of 0 leaves the row limit as created. Any other value is saved through
            // the service by display name, and is also set on the view object before view.Update.
            if (RowLimit != 0)
                listViewService.SetViewRowLimitAndUpdate(web, list, DisplayName, RowLimit);

            if (RowLimit != 0)
                view.RowLimit = RowLimit;
            view.Paged = Paged;
            web.AllowUnsafeUpdates = true;
            view.Scope = ViewScope;
            view.JSLink = JSLink;
            view.Update();
            web.AllowUnsafeUpdates = false;
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            listViewService.DeleteView(web, list, (string)context[ViewNameKey]);
        }
    }
}
