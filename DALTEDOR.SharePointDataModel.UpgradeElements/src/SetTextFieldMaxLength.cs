/*
 * Sets the maximum length of one text column of a list; Rollback does nothing.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetTextFieldMaxLength : FieldUpgradeElement
    {
        public int MaxLength { get; set; }

        public SetTextFieldMaxLength()
        {
            // 255 applies whenever MaxLength is not set after construction.
            this.MaxLength = 255;
        }

        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // InternalName is the base class alias for FieldInternalName, so this names the same
            // column.
            fieldServiceInst.SetTextFieldMaxLength(web, list, InternalName, MaxLength);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
        }
    }
}
