/*
 * Changes the display name, the "today" default, the date format and the friendly display format
 * of a date-time column, each only when that value has been given. Before any change, Apply saves
 * the column's schema XML in the context dictionary. Rollback writes that XML back to the field,
 * or adds the field from it if the field no longer exists. The constructor overloads only choose
 * which optional values are set; the list and column come from the base class.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR;
using DALTEDOR.SharePointDataModel;
using SPFieldTypes = Microsoft.SharePoint.SPFieldType;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// This element will be a container used to apply the default value to a datetime list column
    /// </summary>
    public class SetDateTimeColumnProp : FieldUpgradeElement
    {
        #region Constructors

        public SetDateTimeColumnProp()
        {

        }

        /// <summary>
        /// Sets no change values, so Apply only records the schema unless properties are assigned
        /// later.
        /// </summary>
        public SetDateTimeColumnProp(ListDefinition list, ColumnDefinition column)
            : base(list, column)
        {
        }

        public SetDateTimeColumnProp(ListDefinition list, ColumnDefinition column, string newDisplayName)
            : base(list, column)
        {
            NewDisplayName = newDisplayName;
        }

        /// <summary>
        /// Passing false here is still a change: Apply sends false to the service rather than
        /// skipping the step.
        /// </summary>
        public SetDateTimeColumnProp(ListDefinition list, ColumnDefinition column, bool isTodayDefaultValue)
            : base(list, column)
        {
            IsTodayDefaultValue = isTodayDefaultValue;
        }

        public SetDateTimeColumnProp(ListDefinition list, ColumnDefinition column, SPDateTimeFieldFormatType newDateFormat)
            : base(list, column)
        {
            NewDateFormat = newDateFormat;
        }

        public SetDateTimeColumnProp(ListDefinition list, ColumnDefinition column, SPDateTimeFieldFriendlyFormatType newFriendlyFormat)
            : base(list, column)
        {
            NewFriendlyFormat = newFriendlyFormat;
        }

        public SetDateTimeColumnProp(ListDefinition list, ColumnDefinition column,
            SPDateTimeFieldFormatType newDateFormat, SPDateTimeFieldFriendlyFormatType newFriendlyFormat)
            : base(list, column)
        {
            NewDateFormat = newDateFormat;
            NewFriendlyFormat = newFriendlyFormat;
        }

        public SetDateTimeColumnProp(ListDefinition list, ColumnDefinition column, string newDisplayName, SPDateTimeFieldFormatType newDateFormat, SPDateTimeFieldFriendlyFormatType newFriendlyFormat)
            : base(list, column)
        {
            NewDisplayName = newDisplayName;
            NewDateFormat = newDateFormat;
            NewFriendlyFormat = newFriendlyFormat;
        }

        #endregion

        #region Properties

        public string NewDisplayName { get; set; }

        /// <summary>
        /// Null means leave unchanged, which lets false be applied as a real value.
        /// </summary>
        public bool? IsTodayDefaultValue { get; set; }

        public SPDateTimeFieldFormatType? NewDateFormat { get; set; }

        public SPDateTimeFieldFriendlyFormatType? NewFriendlyFormat { get; set; }

        /// <summary>
        /// Context key shared by Apply and Rollback.
        /// </summary>
        private const string oldColumn = "OldDateTimeColumn";

        #endregion

        #region Methods

        public override void ApplyFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // The schema is saved before any setter runs, so rollback undoes all four changes at
            // once.
            SPField field = list.Fields.TryGetFieldByStaticName(InternalName);
            context.Add(oldColumn, field.SchemaXml);

            // A null or empty name leaves the display name unchanged.
            if (!String.IsNullOrEmpty(NewDisplayName))
                fieldServiceInst.SetNewDisplayName(web, list, InternalName, NewDisplayName);

            if (IsTodayDefaultValue.HasValue)
                fieldServiceInst.SetIsTodayDefaultValue(web, list, InternalName, IsTodayDefaultValue.Value);

            // Each nullable value is applied only when it has a value, in this fixed order after
            // the display name and default.
            if (NewDateFormat.HasValue)
                fieldServiceInst.SetDateTimeFieldFormat(web, list, InternalName, NewDateFormat.Value);

            if (NewFriendlyFormat.HasValue)
               fieldServiceInst.SetDateFriendlyDisplayFormat(web, list, InternalName, NewFriendlyFormat.Value);
        }

        public override void RollbackFieldSettings(DataModel model, SPWeb web, SPList list, IDictionary<string, object> context)
        {
            // Writing the whole saved schema back restores all settings together. If the field was
            // removed in the meantime, it is recreated from the same XML.
            SPField field = list.Fields.TryGetFieldByStaticName(InternalName);
            if (field != null)
                field.SchemaXml = (string)context[oldColumn];
            else
                list.Fields.AddFieldAsXml((string)context[oldColumn]);
        }

        #endregion
    }
}
