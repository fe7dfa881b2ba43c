/*
 * Sets whether a list field is required, and saves the field's previous required flag in the
 * context dictionary so rollback can restore it.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Sets "field is required" option for a list field
    /// </summary>
    public class SetFieldRequired : FieldUpgradeElement
    {
        #region Constants

        private const string OldRequiredKey = "OldRequired";
        #endregion

        #region Properties

        /// <summary>
        /// Left unassigned, this is false, so Apply makes the field optional.
        /// </summary>
        public bool IsReqired { get; set; }
        #endregion

        #region Methods

        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // For example, for a field that was required and IsReqired false, Apply stores true
            // and sets false, and Rollback sets true again.
            var required = fieldServiceInst.IsFieldRequired(list, InternalName);
            context.Add(new KeyValuePair<string, object>(OldRequiredKey, required));
            fieldServiceInst.SetRequired(web, list, InternalName, IsReqired);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            fieldServiceInst.SetRequired(web, list, InternalName, (bool)context[OldRequiredKey]);
        }
        #endregion
    }
}
