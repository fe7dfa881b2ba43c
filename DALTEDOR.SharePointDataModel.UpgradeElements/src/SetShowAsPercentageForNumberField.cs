/*
 * Turns percentage display on or off for one number column of a list through ListFieldService.
 * Rollback is empty, so the earlier display setting stays changed.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetShowAsPercentageForNumberField : FieldUpgradeElement
    {
        public bool ShowAsPercentage { get; set; }

        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            fieldServiceInst.SetShowAsPercentageForNumberField(web, list, FieldInternalName, ShowAsPercentage);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
        }
    }
}
