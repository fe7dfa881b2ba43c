/*
 * Deletes a list column and saves its schema XML in the shared context dictionary so rollback can
 * recreate the column from that XML. Apply and Rollback meet through one key. If the column does
 * not exist, Apply stores nothing and Rollback then does nothing.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RemoveListColumn : FieldUpgradeElement
    {
        #region Constructors
        #endregion

        #region Methods

        /// <summary>
        /// Context key shared by Apply and Rollback. IDictionary.Add throws when the key already
        /// exists, so two of these elements cannot store into one context.
        /// </summary>
        private const string oldColumn = "OldColumn";
        public override void ApplyFieldSettings(DALTEDOR.SharePointDataModel.DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, System.Collections.Generic.IDictionary<string, object> context)
        {
            SPField field = list.Fields.TryGetFieldByStaticName(InternalName);
            if (field == null)
                return;
            // The schema is captured before deletion because the field can no longer be read
            // afterwards.
            context.Add(oldColumn, field.SchemaXml);
            fieldServiceInst.Delete(web, list, InternalName);

        }

        public override void RollbackFieldSettings(DALTEDOR.SharePointDataModel.DataModel model, Microsoft.SharePoint.SPWeb web, Microsoft.SharePoint.SPList list, System.Collections.Generic.IDictionary<string, object> context)
        {
            if (!context.ContainsKey(oldColumn))
                return;
            // Unsafe updates are switched on only around AddFieldAsXml.
            web.AllowUnsafeUpdates = true;
            list.Fields.AddFieldAsXml((string)context[oldColumn]);
            web.AllowUnsafeUpdates = false;
        }

        #endregion       
    }
}
