/*
 * Renders one comparison on one or more fields as a CAML element. ToCaml maps the FilterType to an
 * element name and writes a FieldRef per field. Except for null tests, it then writes a Value
 * element whose Type comes from GetValueTypeName and whose content comes from GetValueCaml.
 * DateTimeValue and ParameterBindingValue are value kinds that GetValueCaml writes as markup
 * rather than as escaped text.
 */
using System;
using System.Globalization;
using System.Text;

namespace DALTEDOR.Caml
{
    /// <summary>
    /// Условие на поле (или поля - для DateRangesOverlap). Значение: строка (строка вида "&lt;...&gt;" - готовый CAML),
    /// число, дата, DateTimeValues, DateTimeValue или ParameterBindingValue.
    /// </summary>
    public class Filter : Expression
    {
        public Filter(FilterType filterType, string fieldName)
            : this(filterType, fieldName, null, FilterValueType.Text)
        {
        }

        public Filter(FilterType filterType, string fieldName, object value, FilterValueType valueType)
            : this(filterType, new[] { fieldName }, value, valueType)
        {
        }

        /// <summary>
        /// Several field names serve DateRangesOverlap; each name gets its own FieldRef, in order.
        /// </summary>
        public Filter(FilterType filterType, string[] fieldNames, object value, FilterValueType valueType)
        {
            FilterType = filterType;
            FieldNames = fieldNames;
            Value = value;
            ValueType = valueType;
        }

        public FilterType FilterType { get; set; }

        public string[] FieldNames { get; private set; }

        public object Value { get; private set; }

        public FilterValueType ValueType { get; private set; }

        public override string ToCaml()
        {
            string element;
            switch (FilterType)
            {
                // An empty result means no condition: ComplexExpression drops it, and the builder
                // leaves out an empty Where.
                case FilterType.IncludeBetween:
                    return string.Empty;
                case FilterType.Le:
                    element = "Leq";
                    break;
                case FilterType.Membership1:
                    element = "Includes";
                    break;
                default:
                    element = FilterType.ToString();
                    break;
            }

            // Lookup and user value types compare by item ID, so their FieldRef carries
            // LookupId="TRUE".
            var byId = ValueType == FilterValueType.Lookup || ValueType == FilterValueType.LookupMulti
                       || ValueType == FilterValueType.User || ValueType == FilterValueType.UserID || ValueType == FilterValueType.UserMulti;
            var sb = new StringBuilder("<" + element + ">");
            foreach (var fieldName in FieldNames)
                sb.Append("<FieldRef Name=\"" + Escape(fieldName) + "\"" + (byId ? " LookupId=\"TRUE\"" : "") + " />");
            // IsNull and IsNotNull carry no Value element.
            if (FilterType != FilterType.IsNull && FilterType != FilterType.IsNotNull)
                sb.Append("<Value Type=\"" + GetValueTypeName() + "\">" + GetValueCaml() + "</Value>");
            return sb.Append("</" + element + ">").ToString();
        }

        private string GetValueTypeName()
        {
            // User types map to Integer because they compare by ID, and ChoiceText maps to Text;
            // every other type uses its enum name.
            switch (ValueType)
            {
                case FilterValueType.Int:
                case FilterValueType.Integer:
                case FilterValueType.User:
                case FilterValueType.UserID:
                case FilterValueType.UserMulti:
                    return "Integer";
                case FilterValueType.ChoiceText:
                    return "Text";
                default:
                    return ValueType.ToString();
            }
        }

        private string GetValueCaml()
        {
            // For Eq on AssignedTo with a null value and type UserID, the filter renders
            // <Eq><FieldRef Name="AssignedTo" LookupId="TRUE" /><Value Type="Integer"><UserID
            // Type="Integer" /></Value></Eq>. Any other type with a null value gets an empty
            // Value.
            if (Value == null)
                return ValueType == FilterValueType.UserID ? "<UserID Type=\"Integer\" />" : string.Empty;
            // Checks run from the most specific kind to the general one. A DateTimeValues enum is
            // wrapped in DateTimeValue so that it renders as a tag instead of falling through to
            // the enum's name.
            if (Value is DateTimeValues)
                return new DateTimeValue((DateTimeValues)Value).ToCaml();
            if (Value is DateTimeValue)
                return ((DateTimeValue)Value).ToCaml();
            if (Value is ParameterBindingValue)
                return ((ParameterBindingValue)Value).Value;
            if (Value is DateTime)
                return ((DateTime)Value).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            // Invariant culture keeps a number such as 1.5 from being written as 1,5 under a
            // culture that uses a decimal comma.
            var text = Value is IFormattable ? ((IFormattable)Value).ToString(null, CultureInfo.InvariantCulture) : Value.ToString();
            // Text that starts with < and ends with > is treated as ready CAML and inserted
            // unescaped; anything else is escaped.
            return text.StartsWith("<") && text.EndsWith(">") ? text : Escape(text);
        }
    }

    /// <summary>
    /// Значение даты CAML: &lt;Today /&gt;, &lt;Month /&gt;... или сегодня со сдвигом в днях.
    /// </summary>
    public class DateTimeValue
    {
        public DateTimeValue(DateTimeValues value)
        {
            Value = value;
        }

        public DateTimeValue(int offsetDays)
        {
            Value = DateTimeValues.Today;
            OffsetDays = offsetDays;
        }

        public DateTimeValues Value { get; set; }

        public int OffsetDays { get; set; }

        public string ToCaml()
        {
            // With OffsetDays 0 the tag has no attribute; new DateTimeValue(-7) gives <Today
            // OffsetDays="-7" />.
            return OffsetDays == 0 ? "<" + Value + " />" : "<" + Value + " OffsetDays=\"" + OffsetDays + "\" />";
        }
    }

    /// <summary>
    /// Значение, подставляемое веб-частью из параметра ({Имя}); пишется как есть.
    /// </summary>
    public class ParameterBindingValue
    {
        public string Value { get; set; }
    }
}
