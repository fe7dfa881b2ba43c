/*
 * Base class for reversible upgrade steps that act on a whole list. Apply and Rollback copy
 * IsLibrary into the shared listService, then hand over to the subclass hooks, which use
 * InternalName to reach the list.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;


namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class ListUpgradeElement:IUpgardeElement
    {
        /// <summary>
        /// One service per element, shared by both hooks; its IsLibrary is set again before each
        /// call.
        /// </summary>
        protected ListService listService = new ListService();

        public string InternalName { get; set; }

        public bool IsLibrary { get; set; }

        protected abstract void ApplyListSettings(SPWeb web, IDictionary<string, Object> context);

        protected abstract void RollbackListSettings(SPWeb web, IDictionary<string, Object> context);

        public ListUpgradeElement()
        {
        }

        /// <summary>
        /// Copies the list's internal name and library flag from the definition.
        /// </summary>
        public ListUpgradeElement(ListDefinition listDefinition)
        {
            InternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // This is set on every call, so changes to IsLibrary between construction and Apply
            // still take effect.
            listService.IsLibrary = IsLibrary;
            ApplyListSettings(web, context);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            listService.IsLibrary = IsLibrary;
            RollbackListSettings(web, context);
        }
    }
}
