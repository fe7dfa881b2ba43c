/*
 * Changes the display format of a date/time field in a list and can restore the earlier format.
 * Apply saves the field's current format in the shared context under a key made from the list and
 * field names, then sets the new format. Rollback puts the saved format back and does nothing if
 * none was saved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetDateTimeFieldFormat:IUpgardeElement
    {
        private ListService listService = new ListService();
        private ListFieldService fieldService = new ListFieldService();

        public string ListInternalName { get; set; }

        public string FieldInternalName { get; set; }

        public SPDateTimeFieldFormatType DisplayFormat { get; set; }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            // Preconditions: both the list name and the field name must be non-empty.
            Contract.Requires(!String.IsNullOrEmpty(this.ListInternalName));
            Contract.Requires(!String.IsNullOrEmpty(this.FieldInternalName));

            var list = listService.GetList(web, ListInternalName);
            var field = fieldService.GetField(list, FieldInternalName) as SPFieldDateTime;
            // A format is saved only when the field exists and is a date/time field. If it is not,
            // the set call still runs, but Rollback later finds nothing to restore.
            if (field != null)
                context[PreviousFormatKey()] = field.DisplayFormat;
            fieldService.SetDateTimeFieldFormat(web, list, FieldInternalName, DisplayFormat);
        }

        /// <summary>
        /// For example, list "Tasks" and field "Due" give "SetDateTimeFieldFormat:Tasks:Due". This
        /// keeps the saved formats apart when several instances share one context.
        /// </summary>
        private string PreviousFormatKey()
        {
            return "SetDateTimeFieldFormat:" + ListInternalName + ":" + FieldInternalName;
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            Contract.Requires(!String.IsNullOrEmpty(this.ListInternalName));
            Contract.Requires(!String.IsNullOrEmpty(this.FieldInternalName));

            var list = listService.GetList(web, ListInternalName);
            object previous;
            // If no format was saved, Rollback returns early without changing the field.
            if (!context.TryGetValue(PreviousFormatKey(), out previous))
                return;
            fieldService.SetDateTimeFieldFormat(web, list, FieldInternalName, (SPDateTimeFieldFormatType)previous);
        }
    }
}
