/*
 * Removes one field, given by internal name, from a named list view as an upgrade step, and adds
 * it back on rollback, passing both steps to the inherited listViewService.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RemoteColumnFromView:ViewUpgradeElement
    {
        public string InternalName { get; set; }

        public string ViewName { get; set; }

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, Object> context)
        {
            listViewService.RemoveFieldFromView(web, list, ViewName, InternalName);
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, Object> context)
        {
            // Rollback undoes Apply with the same ViewName and InternalName, so both properties
            // must keep their values between the two calls.
            listViewService.AddFieldToView(web, list, ViewName, InternalName);
        }

    }
}
