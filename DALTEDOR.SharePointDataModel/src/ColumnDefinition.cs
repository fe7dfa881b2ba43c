/*
 * Holds the settings of one list column and derives the CLR type that the column's item values map
 * to. PropertyType is chosen from FieldType, IsMultipleValue and IsStructValueRequired unless a
 * type has been stored explicitly, and subclasses fix FieldType by overriding it. PropertyName
 * falls back to InternalName. The copy and read-only helpers return objects, so a definition can
 * be built in one expression.
 */
namespace DALTEDOR.SharePointDataModel
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;

    using Microsoft.SharePoint;
    using DALTEDOR.Core.Reflection;

    /// <summary>

    ///     Definition of list item (properties)

    /// </summary>
    [DebuggerDisplay("Name = {InternalName}, Title = {DisplayName}")]
    public class ColumnDefinition
    {
        #region Fields

        /// <summary>
        /// Name of property. P.S Reflection functions use this filed
        /// If property name is not defined, field name InternalName is used.
        /// </summary>
        private string propertyName;
        /// <summary>
        /// Explicit value type set through PropertyType. When it is non-null it overrides the
        /// FieldType switch, and NumberColumnDefinition also stores its computed type here.
        /// </summary>
        protected Type customFieldPropertyType;

        #endregion

        #region Constructors

        /// <summary>
        ///     Default constructor

        /// </summary>
        public ColumnDefinition()
        {
            this.IsReadOnly = false;
            // FieldType is virtual, so this call reaches a subclass override. Subclasses with an
            // empty setter discard the value, while getter-only overrides store it in the base
            // property and keep returning their own type.
            this.FieldType = SPFieldType.Text;
        }

        public ColumnDefinition(string internalName, string displayName) : this()
        {
            this.InternalName = internalName;
            this.DisplayName = displayName;
        }

        #endregion

        #region Public Properties

        public bool IsRequired { get; set; }

        /// <summary>
        /// Display Group Name
        /// </summary>
        public string GroupDescription { get; set; }

        public string DefaultValue { get; set; }

        #endregion

        /// <summary>

        ///     Column name for internal uses

        /// </summary>
        public string InternalName { get; set; }

        public string DisplayName { get; set; }

        public bool IsReadOnly { get; set; }

        public bool LinkToItem { get; set; }

        public bool ListItemMenu { get; set; }

        public virtual Type PropertyType
        {
            get
            {
                if (customFieldPropertyType != null)
                {
                    return customFieldPropertyType;
                }

                // Example: FieldType Number with IsStructValueRequired false gives double?, and
                // with true gives double; User with IsMultipleValue true gives
                // SPFieldUserValueCollection. Types not listed, such as Guid or Note, fall to
                // string.
                switch (FieldType)
                {
                    case SPFieldType.Text:
                        return typeof (string);
                    case SPFieldType.User:
                        return IsMultipleValue ? typeof (SPFieldUserValueCollection) : typeof (SPFieldUserValue);
                    case SPFieldType.Lookup:
                        return IsMultipleValue ? typeof (SPFieldLookupValueCollection) : typeof (SPFieldLookupValue);
                    case SPFieldType.MultiChoice:
                        return typeof (SPFieldMultiChoiceValue);
                    case SPFieldType.URL:
                        return typeof (SPFieldUrlValue);
                    case SPFieldType.DateTime:
                        return IsStructValueRequired ? typeof (DateTime) : typeof (DateTime?);
                    case SPFieldType.Number:
                        return IsStructValueRequired ? typeof (double) : typeof (double?);
                    case SPFieldType.Boolean:
                        return IsStructValueRequired ? typeof (bool) : typeof (bool?);
                    case SPFieldType.ContentTypeId:
                        return typeof (SPContentTypeId);
                    default:
                        return typeof (string);
                }
            }
            set { customFieldPropertyType = value; }
        }

        public bool IsStructValueRequired { get; set; }

        public bool IsMultipleValue { get; set; }

        public virtual SPFieldType FieldType { get; set; }

        public string Description { get; set; }

        public bool EnforceUniqueValues { get; set; }

        public string PropertyName
        {
            // An unset or null PropertyName falls back to InternalName, so a column created with
            // internal name "Title" maps to a property named Title.
            get { return propertyName ?? InternalName; }
            set { propertyName = value; }
        }

        /// <summary>
        /// Creates new column definition with the same parameters, but displayname
        /// </summary>
        /// <param name="newDisplayName"></param>
        /// <returns></returns>
        public ColumnDefinition CopyWithNewDisplayName(string newDisplayName)
        {
            // The clone keeps the runtime subclass and shares every reference-typed field with the
            // original, such as a lookup's LookupList.
            ColumnDefinition copy = ShallowCopy();
            copy.DisplayName = newDisplayName;
            return copy;
        }

        /// <summary>
        /// Makes current column definition read only.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="isReadOnly"></param>
        /// <returns></returns>
        public T SetReadOnly<T>(bool isReadOnly) where T : ColumnDefinition
        {
            IsReadOnly = isReadOnly;
            // Throws InvalidCastException when this instance is not a T; returns the same object,
            // not a copy.
            return (T) this;
        }

        /// <summary>
        /// Makes current column definition read only.
        /// </summary>
        /// <param name="isReadOnly"></param>
        /// <returns></returns>
        public ColumnDefinition SetReadOnly(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            return this;
        }

        public override string ToString()
        {
            // The contract promises a non-null string; the text itself comes from DumpProperties.
            Contract.Ensures(Contract.Result<string>() != null);
            return this.DumpProperties();
        }

        public ColumnDefinition ShallowCopy()
        {
            // MemberwiseClone copies field values only, so customFieldPropertyType and
            // propertyName carry over as well.
            return (ColumnDefinition) this.MemberwiseClone();
        }
    }
}
