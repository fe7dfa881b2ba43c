/*
 * Describes a date-time column with a display format, a friendly format and a today-as-default
 * flag. FieldType always reads DateTime, so the base switch yields DateTime or DateTime? depending
 * on IsStructValueRequired.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel
{
    public class DateTimeColumnDefinition : ColumnDefinition
    {
        public SPDateTimeFieldFormatType DateTimeFieldFormatType { get; set; }

        public SPDateTimeFieldFriendlyFormatType DateTimeFieldFriendlyFormat { get; set; }

        public bool IsTodayDefaultValue { get; set; }

        /// <summary>
        /// Overrides only the getter. Assignments such as FieldType = DateTime in an initializer
        /// still run the base setter and are stored there, but this getter never reads them.
        /// </summary>
        public override SPFieldType FieldType
        {
            get { return SPFieldType.DateTime; }
        }

        public DateTimeColumnDefinition()
        {
        }

        /// <summary>
        /// These constructors do not chain to the two-argument base constructor. The implicit
        /// base() call still sets IsReadOnly to false before the names are assigned.
        /// </summary>
        public DateTimeColumnDefinition(string internalName, string displayName)
        {
            this.InternalName = internalName;
            DisplayName = displayName;
        }

        /// <summary>
        /// Any format argument left out by the shorter overloads keeps its enum's zero value.
        /// </summary>
        public DateTimeColumnDefinition(string internalName, string displayName,
            SPDateTimeFieldFormatType dateFormatType)
        {
            this.InternalName = internalName;
            this.DisplayName = displayName;
            DateTimeFieldFormatType = dateFormatType;
        }

        public DateTimeColumnDefinition(string internalName, string displayName,
            SPDateTimeFieldFriendlyFormatType friendlyFormat)
        {
            this.InternalName = internalName;
            this.DisplayName = displayName;
            DateTimeFieldFriendlyFormat = friendlyFormat;
        }

        public DateTimeColumnDefinition(string internalName, string displayName,
            SPDateTimeFieldFormatType dateFormatType, SPDateTimeFieldFriendlyFormatType friendlyFormat)
        {
            this.InternalName = internalName;
            this.DisplayName = displayName;
            DateTimeFieldFormatType = dateFormatType;
            DateTimeFieldFriendlyFormat = friendlyFormat;
        }

        public DateTimeColumnDefinition(string internalName, string displayName,
            SPDateTimeFieldFormatType dateFormatType, SPDateTimeFieldFriendlyFormatType friendlyFormat, bool isTodayDefaultValue)
        {
            this.InternalName = internalName;
            this.DisplayName = displayName;
            DateTimeFieldFormatType = dateFormatType;
            DateTimeFieldFriendlyFormat = friendlyFormat;
            IsTodayDefaultValue = isTodayDefaultValue;
        }
    }
}
