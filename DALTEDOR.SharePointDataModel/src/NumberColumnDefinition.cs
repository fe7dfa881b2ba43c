/*
 * Describes a numeric column with a decimal-place format and optional integer bounds. Values map
 * to int types when no decimals are allowed and to double types otherwise.
 */
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel
{
    public class NumberColumnDefinition : ColumnDefinition
    {
        public SPNumberFormatTypes CountDecimalPlaces { get; set; }

        public int? Minimum { get; set; }
        public int? Maximum { get; set; }

        public override SPFieldType FieldType
        {
            get { return SPFieldType.Number; }
        }

        public NumberColumnDefinition()
        {
        }

        public NumberColumnDefinition(string internalName, string displayName) : base(internalName, displayName)
        {
        }

        public override Type PropertyType
        {
            get
            {
                // The first read stores its choice in customFieldPropertyType, so later changes to
                // CountDecimalPlaces or IsStructValueRequired no longer affect the result.
                // Example: NoDecimal with IsStructValueRequired true gives int, as for
                // SPColumns.ID.
                if (customFieldPropertyType != null)
                    return base.PropertyType;
                if (CountDecimalPlaces == SPNumberFormatTypes.NoDecimal)
                    customFieldPropertyType = IsStructValueRequired ? typeof (int) : typeof (int?);
                else customFieldPropertyType = IsStructValueRequired ? typeof (double) : typeof (double?);
                return base.PropertyType;
            }
            set { base.PropertyType = value; }
        }
    }
}
