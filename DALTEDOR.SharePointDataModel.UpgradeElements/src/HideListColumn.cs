/*
 * Hides a list column and shows it again on rollback, so this is one of the few field elements
 * whose two directions mirror each other.
 */
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Скрыть колонку списка
    /// </summary>
    public class HideListColumn : FieldUpgradeElement
    {
        public HideListColumn() : base() { }

        /// <summary>
        /// This constructor passes the list and column definitions to FieldUpgradeElement, which
        /// supplies the list and field name.
        /// </summary>
        public HideListColumn(ListDefinition listDefinition, ColumnDefinition columnDefinition) : base(listDefinition, columnDefinition) { }

        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            ListFieldService service = new ListFieldService();
            service.HideField(web, list, this.FieldInternalName);
        }

        /// <summary>
        /// Rollback shows the field whether or not it was hidden before Apply.
        /// </summary>
        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<String, Object> context)
        {
            ListFieldService service = new ListFieldService();
            service.ShowField(web, list, this.FieldInternalName);
        }
    }
}
