/*
 * Removes the configured column from the list's views through ListViewService. Rollback keeps it
 * removed.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Удаляет поле из представлений
    /// </summary>
    public class RemoveFieldFromViews : FieldUpgradeElement
    {
        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            // A new service instance is created on each Apply call.
            var listviewService = new DALTEDOR.SharePoint.Interoperation.Service.ListViewService();
            listviewService.RemoveFieldFromViews(web, list, this.FieldInternalName);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            //nothing to do
        }
    }
}
