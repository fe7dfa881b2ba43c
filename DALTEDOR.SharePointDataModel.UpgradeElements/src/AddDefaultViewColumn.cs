/*
 * Adds one field, named by InternalName, to a list's default view and takes it out again on
 * rollback. Both steps go through the inherited listViewService inside the ApplyViewSettings and
 * RollbackViewSettings overrides.
 */
using Microsoft.SharePoint;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddDefaultViewColumn :ViewUpgradeElement
    {
        public string InternalName { get; set; }

        protected override void ApplyViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            listViewService.AddFieldToDefaultView(web, list, InternalName);
        }

        protected override void RollbackViewSettings(SPWeb web, SPList list, IDictionary<string, object> context)
        {
            listViewService.RemoveFieldFromDefaultView(web, list, InternalName);
        }
    }
}
