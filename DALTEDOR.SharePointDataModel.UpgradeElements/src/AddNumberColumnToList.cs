/*
 * Adds a number column to a list. It creates an Integer field when no decimals are wanted and a
 * Number field otherwise, then applies the optional bounds and the decimal format. The
 * constructors fill the names, required flag and list from definitions. CountDecimalPlaces
 * defaults to Automatic unless a NumberColumnDefinition gives it.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddNumberColumnToList : AddColumnToList
    {
        public double? Min { get; set; }

        public double? Max { get; set; }

        public SPNumberFormatTypes CountDecimalPlaces { get; set; }
        

        public AddNumberColumnToList()
        {
            CountDecimalPlaces = SPNumberFormatTypes.Automatic;
        }

        public AddNumberColumnToList(NumberColumnDefinition columnDefinition) : base(columnDefinition)
        {
            CountDecimalPlaces = columnDefinition.CountDecimalPlaces;
        }

        /// <summary>
        /// Chains to the parameterless constructor rather than to the base. It copies only the
        /// internal name, display name and required flag, and keeps the Automatic default.
        /// </summary>
        public AddNumberColumnToList(ColumnDefinition columnDefinition) : this()
        {
            InternalName = columnDefinition.InternalName;
            DisplayName = columnDefinition.DisplayName;
            Required = columnDefinition.IsRequired;
        }

        public AddNumberColumnToList(ListDefinition listDefinition, ColumnDefinition columnDefinition)
            : this(columnDefinition)
        {
            ListInternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
        }

        public AddNumberColumnToList(ListDefinition listDefinition, NumberColumnDefinition columnDefinition)
            : base(listDefinition, columnDefinition)
        {
            CountDecimalPlaces = columnDefinition.CountDecimalPlaces;
        }

        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            var fieldType = CountDecimalPlaces == SPNumberFormatTypes.NoDecimal
                ? SPFieldType.Integer
                : SPFieldType.Number;
            ListFieldServiceInst.Create(web, list, fieldType, InternalName, DisplayName, false);

            // When both bounds are set, they go in one call. A single bound only gets its own
            // setter: for example, Min 0 with Max null calls only SetMinValueForNumberField. With
            // neither bound, none is set.
            if (Min != null && Max != null)
                ListFieldServiceInst.SetRangeForNumberField(web, list, InternalName, Min.Value, Max.Value);
            else
            {
                if (Min != null)
                    ListFieldServiceInst.SetMinValueForNumberField(web, list, InternalName, Min.Value);
                if (Max != null)
                    ListFieldServiceInst.SetMaxValueForNumberField(web, list, InternalName, Max.Value);
            }

            ListFieldServiceInst.SetCountDecimalsForNumberField(web, list, InternalName, CountDecimalPlaces);
        }
    }
}
