/*
 * Field upgrade element that replaces a field's description and can restore the old one. Apply
 * saves the current description in the shared context under OldDescriptionKey before writing the
 * new one. Rollback reads that entry back, so it needs an earlier Apply with the same context.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetFieldDescription : FieldUpgradeElement
    {
        public string Description
        {
            get;
            set;
        }
        /// <summary>
        /// The key is fixed, so one context dictionary can hold the saved description of only one
        /// such element.
        /// </summary>
        private static readonly string OldDescriptionKey = "OldDescription";

        public SetFieldDescription()
        {
        }

        public SetFieldDescription(string description)
        {
            Description = description;
        }

        public SetFieldDescription(ListDefinition listDefinition, string description)
            : base(listDefinition)
        {
            Description = description;
        }

        public SetFieldDescription(ListDefinition listDefinition, ColumnDefinition columnDefinition, string description)
            : base(listDefinition, columnDefinition)
        {
            Description = description;
        }

        public override void ApplyFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            // The old value is read before SetDescription overwrites it. Reversing the two calls
            // would save the new text instead.
            context.Add(OldDescriptionKey, list.Fields.GetField(this.InternalName).Description);
            fieldServiceInst.SetDescription(web, list, this.InternalName, Description);
        }

        public override void RollbackFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            // If the key is missing, the IDictionary indexer throws rather than clearing the
            // description.
            fieldServiceInst.SetDescription(web, list, this.InternalName, (string)context[SetFieldDescription.OldDescriptionKey]);
        }
    }
}
