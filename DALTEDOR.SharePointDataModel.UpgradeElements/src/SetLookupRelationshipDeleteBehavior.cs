/*
 * Changes what happens to this list's items when an item they look up is deleted, for one lookup
 * column, and can undo the change. Apply reads the current behavior and saves it under
 * "OldDeleteBehavior" before writing RelationshipDeleteBehavior. Rollback writes the saved value
 * back.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetLookupRelationshipDeleteBehavior :FieldUpgradeElement
    {
        public SPRelationshipDeleteBehavior RelationshipDeleteBehavior { get; set; }
        private const string OldDeleteBehaviorKey = "OldDeleteBehavior";

        public override void ApplyFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            var referencedField = fieldServiceInst.GetLookupRelationshipDeleteBehaviorValue(list, FieldInternalName);
            // The key is fixed, so a context can hold the saved behavior of only one such element;
            // a second Add throws.
            context.Add(OldDeleteBehaviorKey, referencedField);
            fieldServiceInst.SetLookupRelationshipDeleteBehaviorValue(web, list, FieldInternalName, RelationshipDeleteBehavior);

        }

        public override void RollbackFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            // The cast requires the stored object to be an SPRelationshipDeleteBehavior, which it
            // is when it came from the getter in Apply.
            fieldServiceInst.SetLookupRelationshipDeleteBehaviorValue(web, list, FieldInternalName, (SPRelationshipDeleteBehavior)context[OldDeleteBehaviorKey]);

        }
    }
}
