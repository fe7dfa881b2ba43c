/*
 * Sets a list-level validation formula, and the message shown when it fails, on the list named by
 * InternalName; Rollback does not clear them.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetListValidationFormulla : ListUpgradeElement
    {
        public string ValidationFormulla { get; set; }
        public string ValidationMessage { get; set; }
        protected override void ApplyListSettings(Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            // The formula and message are always passed together, so a property left unset passes
            // null.
            listService.SetValidationFormula(web, InternalName, ValidationFormulla, ValidationMessage);
        }

        protected override void RollbackListSettings(Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
        }
    }
}
