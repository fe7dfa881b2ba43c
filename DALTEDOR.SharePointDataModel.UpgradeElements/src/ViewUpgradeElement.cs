/*
 * Base class for reversible upgrade steps that act on one list's views. Apply and Rollback set the
 * list service's library flag, resolve the list by ListInternalName, and pass it to the subclass
 * hooks. Subclasses use listViewService and the shared context to make changes and to undo them.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class ViewUpgradeElement : IUpgardeElement
    {
        public string ListInternalName { get; set; }

        public bool IsLibrary { get; set; }

        /// <summary>
        /// These services are created once per element and shared by both hooks and by subclasses.
        /// </summary>
        protected ListService listService = new ListService();
        protected ListViewService listViewService = new ListViewService();

        #region contruct
        public ViewUpgradeElement()
        {
        }

        /// <summary>
        /// Copies the list's internal name and library flag from the definition.
        /// </summary>
        public ViewUpgradeElement(ListDefinition list)
        {
            ListInternalName = list.InternalName;
            IsLibrary = list.IsLibrary;
        }
        #endregion

        protected abstract void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, Object> context);

        protected abstract void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, Object> context);

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // The library flag must be set before GetList, because it decides how the list is
            // looked up.
            listService.IsLibrary = IsLibrary;
            var list = listService.GetList(web, ListInternalName);
            ApplyViewSettings(web, list, context);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            listService.IsLibrary = IsLibrary;
            // The list is resolved again rather than kept from Apply, so Rollback works on a fresh
            // list object.
            var list = listService.GetList(web, ListInternalName);
            RollbackViewSettings(web, list, context);
        }
    }
}
