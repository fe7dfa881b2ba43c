/*
 * Describes a calculated column holding a formula and the format settings of its result. Both the
 * field type and the value type are fixed, and their setters discard any assignment.
 */
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel
{
    public class CalculatedColumnDefinition : ColumnDefinition
    {
        public string Formula { get; set; }

        public SPDateTimeFieldFormatType OutputDateFormatType { get; set; }

        public SPNumberFormatTypes OutputNumberFormatType { get; set; }

        public SPFieldType OutputType { get; set; }

        public bool ShowAsPercentage { get; set; }

        public override SPFieldType FieldType
        {
            get { return SPFieldType.Calculated; }
            set { }
        }

        /// <summary>
        /// Setting PropertyType, for example in an object initializer, has no effect here.
        /// customFieldPropertyType stays unset and the result is always SPFieldCalculatedValue.
        /// </summary>
        public override Type PropertyType
        {
            get { return typeof (SPFieldCalculatedValue); }
            set { }
        }
        public CalculatedColumnDefinition()
        {
        }

        public CalculatedColumnDefinition(string internalName, string displayName) : base(internalName, displayName)
        {
        }
    }
}
