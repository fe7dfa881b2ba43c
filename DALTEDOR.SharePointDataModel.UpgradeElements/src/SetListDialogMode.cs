/*
 * Turns dialog opening of forms on or off for the list named by InternalName, using the inherited
 * list service; Rollback leaves the setting as it is.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetListDialogMode : ListUpgradeElement
    {
        public bool OpenInDialogForm { get; set; }
        protected override void ApplyListSettings(Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            listService.SetDialogMode(web, InternalName, OpenInDialogForm);
        }

        protected override void RollbackListSettings(Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
        }
    }
}
