/*
 * Adds a calculated column to a list, carrying the formula, result type and date or number display
 * formats on top of the AddColumnToList base settings. Both mapping constructors copy these values
 * from a CalculatedColumnDefinition. The constructor that also takes a ListDefinition passes both
 * definitions to the base. AddFieldToList creates the field through the field service. For numeric
 * or currency results, it then sets the number display format on the created field directly.
 */
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Добавление в список колонки c формулой
    /// </summary>
    public class AddCalculateColumnToList : AddColumnToList
    {
        /// <summary>
        /// Формула вычисляемой колонки
        /// </summary>
        public string Formula { get; set; }

        /// <summary>
        /// Тип отображаемого результата вычисления
        /// </summary>
        public SPFieldType OutputType { get; set; }

        public SPDateTimeFieldFormatType OutputDateFormatType { get; set; }
        public SPNumberFormatTypes OutputNumberFormatType { get; set; }

        public AddCalculateColumnToList()
        {
        }

        /// <summary>
        /// Copies only the column settings. Unlike the two-argument constructor, it does not pass
        /// anything to the base constructor and does not copy DefaultValue.
        /// </summary>
        public AddCalculateColumnToList(CalculatedColumnDefinition column)
        {
            InternalName = column.InternalName;
            DisplayName = column.DisplayName;
            Formula = column.Formula;
            Required = column.IsRequired;
            OutputDateFormatType = column.OutputDateFormatType;
            OutputNumberFormatType = column.OutputNumberFormatType;
            OutputType = column.OutputType;
        }

        public AddCalculateColumnToList(ListDefinition listDefinition, CalculatedColumnDefinition calculatedColumnDefinition)
            : base(listDefinition, calculatedColumnDefinition)
        {
            Formula = calculatedColumnDefinition.Formula;
            OutputType = calculatedColumnDefinition.OutputType;
            OutputDateFormatType = calculatedColumnDefinition.OutputDateFormatType;
            OutputNumberFormatType = calculatedColumnDefinition.OutputNumberFormatType;
            DefaultValue = calculatedColumnDefinition.DefaultValue;
        }

        /// <summary>
        /// Add column to list
        /// </summary>
        /// <param name="web">SPWeb instance</param>
        /// <param name="list">Target list</param>
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            ListFieldServiceInst.CreateCalculate(web, list, InternalName, DisplayName, Formula, OutputType, OutputDateFormatType);
            // The creation call takes only the date format. So for Number or Currency results, the
            // field is looked up again and its DisplayFormat is set from OutputNumberFormatType
            // and saved. Other result types skip this step.
            if (OutputType == SPFieldType.Number || OutputType == SPFieldType.Currency)
            {
                var calculatedField = list.Fields.GetFieldByInternalName(InternalName) as SPFieldCalculated;
                // The as-cast yields null when the field is not a calculated field, and in that
                // case the number format is skipped without error.
                if (calculatedField != null)
                {
                    calculatedField.DisplayFormat = OutputNumberFormatType;
                    calculatedField.Update();
                }
            }
        }
    }
}
