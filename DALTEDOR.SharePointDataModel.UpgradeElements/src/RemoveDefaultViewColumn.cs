/*
 * Removes the field with the given static name from the list's default view and adds it back on
 * rollback. The list and listViewService come from the ViewUpgradeElement base class.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RemoveDefaultViewColumn : ViewUpgradeElement
    {
        public string StaticFieldName { get; set; }

        protected override void ApplyViewSettings(Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, System.Collections.Generic.IDictionary<string, object> context)
        {
            listViewService.RemoveFieldFromDefaultView(web, list, StaticFieldName);
        }

        protected override void RollbackViewSettings(Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, System.Collections.Generic.IDictionary<string, object> context)
        {
            // No position is passed when the field is re-added, so the service decides where the
            // column appears in the view.
            listViewService.AddFieldToDefaultView(web, list, StaticFieldName);
        }
    }
}
