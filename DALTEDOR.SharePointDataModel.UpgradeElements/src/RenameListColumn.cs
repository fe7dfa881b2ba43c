/*
 * Changes a column's display name through the field service and saves the previous display name in
 * the context dictionary so rollback can set it back. The constructors only fill NewDisplayName
 * and, through the base class, the list and column identifiers.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RenameListColumn : FieldUpgradeElement
    {
        /// <summary>
        /// Key under which Apply stores the old display name and Rollback reads it back.
        /// </summary>
        private const string OldDisplayNameKey = "OldDisplayName";

        public RenameListColumn()
        {
        }

        public RenameListColumn(string newDisplayName)
        {
            NewDisplayName = newDisplayName;
        }

        public RenameListColumn(ListDefinition listDefinition, string newDisplayName)
            : base(listDefinition)
        {
            NewDisplayName = newDisplayName;
        }

        public RenameListColumn(ListDefinition listDefinition, ColumnDefinition columnDefinition, string newDisplayName)
            : base(listDefinition, columnDefinition)
        {
            NewDisplayName = newDisplayName;
        }

        public string NewDisplayName { get; set; }

        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // The current name is read before renaming. For example, renaming a column shown as
            // "Due" to "Deadline" stores "Due", and rollback sets "Due" again.
            var displayName = fieldServiceInst.GetDisplayFieldName(list, InternalName);
            context.Add(new KeyValuePair<string, object>(OldDisplayNameKey, displayName));
            fieldServiceInst.LocalizeName(web, list, InternalName, NewDisplayName);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // Needs Apply to have run with the same context; the cast expects the string that
            // Apply stored.
            fieldServiceInst.LocalizeName(web, list, InternalName, (string)context[OldDisplayNameKey]);
        }
    }
}
