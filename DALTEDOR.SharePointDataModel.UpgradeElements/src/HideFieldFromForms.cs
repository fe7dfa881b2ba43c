/*
 * Hides a list column in all of the list's forms through the field service inherited from
 * FieldUpgradeElement; rollback leaves the column hidden.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Скрыть колонку в формах изменения
    /// </summary>
    public class HideFieldFromForms : FieldUpgradeElement
    {
        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            // The base class supplies the list and FieldInternalName.
            fieldServiceInst.HideInAllForm(web, list, FieldInternalName);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            //nothing to do
        }
    }
}
