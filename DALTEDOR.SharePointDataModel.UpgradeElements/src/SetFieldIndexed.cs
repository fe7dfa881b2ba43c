/*
 * Field upgrade element that switches indexing of one list field on or off. It keeps the previous
 * flag in the shared context under OldIndexedKey so that Rollback can put it back.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetFieldIndexed : FieldUpgradeElement
    {
        private const string OldIndexedKey = "OldIndexed";

        public bool Indexed { get; set; }

        public SetFieldIndexed()
        {
        }

        public SetFieldIndexed(ListDefinition list, ColumnDefinition column, bool indexed)
            : base(list, column)
        {
            Indexed = indexed;
        }

        public override void ApplyFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            // Captures the current flag first. If the field was not indexed and Indexed is true,
            // Rollback later sets false again.
            var referencedField = fieldServiceInst.IsFieldIndexedValue(list, InternalName);
            context.Add(OldIndexedKey, referencedField);
            fieldServiceInst.SetIndexed(web, list, InternalName, Indexed);

        }

        public override void RollbackFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            // Needs the entry that Apply wrote into the same context. The unboxing cast expects a
            // bool.
            fieldServiceInst.SetIndexed(web, list, InternalName, (bool)context[OldIndexedKey]);
        }
    }
}
