/*
 * Field upgrade element that turns unique-value enforcement on or off for one list field. It
 * records the prior setting in the context so that Rollback can restore it.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetFieldUniqueValue : FieldUpgradeElement
    {
        public bool EnforseUniqueValue { get; set; }
        /// <summary>
        /// Apply stores the previous uniqueness flag under this key. Every instance uses the same
        /// key, so one context holds at most one saved flag.
        /// </summary>
        private const string OldRequiredKey = "OldRequired";
        public override void ApplyFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            // Reads the current flag before SetUnique changes it.
            var referencedField = fieldServiceInst.IsFieldUniqueValue(list, InternalName);
            context.Add(OldRequiredKey, referencedField);
            fieldServiceInst.SetUnique(web, list, InternalName, EnforseUniqueValue);
        }

        public override void RollbackFieldSettings(DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, IDictionary<string, object> context)
        {
            fieldServiceInst.SetUnique(web, list, InternalName, (bool)context[OldRequiredKey]);
        }
    }

}
