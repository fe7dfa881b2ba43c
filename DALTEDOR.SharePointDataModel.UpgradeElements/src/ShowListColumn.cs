/*
 * Shows a list column on Apply and hides it on Rollback, addressing the field by FieldInternalName
 * from the base class. Rollback always hides the column, whatever its state was before Apply.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;


namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class ShowListColumn : FieldUpgradeElement
    {
        public override void ApplyFieldSettings(DALTEDOR.SharePointDataModel.DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, System.Collections.Generic.IDictionary<string, object> context)
        {
            // Uses FieldInternalName, while the other field elements here use InternalName.
            fieldServiceInst.ShowField(web, list, FieldInternalName);
        }

        public override void RollbackFieldSettings(DALTEDOR.SharePointDataModel.DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, System.Collections.Generic.IDictionary<string, object> context)
        { 
            fieldServiceInst.HideField(web, list, FieldInternalName);
        }
    }
}
