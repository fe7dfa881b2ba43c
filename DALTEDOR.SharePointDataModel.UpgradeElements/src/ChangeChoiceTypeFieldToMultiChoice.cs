/*
 * Turns a single-choice list column into a multi-choice one by rewriting the type attribute in its
 * schema XML. Rollback does nothing, so the conversion stays in place.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Меняет тип поля с одиночного выбора на множественный
    /// </summary>
    public class ChangeChoiceTypeFieldToMultiChoice : FieldUpgradeElement
    {
        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            //конвертация через обновление SchemaXML у поля
            SPFieldChoice field = list.Fields.GetField(FieldInternalName) as SPFieldChoice;
            // A null result from the cast means the column is not an SPFieldChoice, and the method
            // then raises ApplicationException.
            if (field != null)
            {
                // Unsafe updates are enabled only around the field and list updates.
                web.AllowUnsafeUpdates = true;
                // The Replace only matches the exact text Type="Choice"; a schema already reading
                // Type="MultiChoice" does not contain that text and is left unchanged.
                field.SchemaXml = field.SchemaXml.Replace("Type=\"Choice\"", "Type=\"MultiChoice\"");
                field.Update();
                list.Update();
                web.AllowUnsafeUpdates = false;
            }
            else
            {
                throw new ApplicationException(String.Format("Тип поле {0} не SPFieldChoice", FieldInternalName));
            }
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
        }
    }
}
