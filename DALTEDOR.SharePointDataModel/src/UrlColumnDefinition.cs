/*
 * Describes a hyperlink column with a display format. FieldType always reads URL and discards
 * assignments, so values map to SPFieldUrlValue.
 */
namespace DALTEDOR.SharePointDataModel
{
    using Microsoft.SharePoint;

    public class UrlColumnDefinition : ColumnDefinition
    {
        #region Public Properties

        public override SPFieldType FieldType
        {
            get { return SPFieldType.URL; }
            set { }
        }

        public SPUrlFieldFormatType DisplayFormat { get; set; }

        #endregion

        public UrlColumnDefinition()
        {
        }

        public UrlColumnDefinition(string internalName, string displayName) : base(internalName, displayName)
        {
        }

        /// <summary>
        /// Chains through the two-argument constructor, then sets the display format, which
        /// otherwise keeps its enum's zero value.
        /// </summary>
        public UrlColumnDefinition(string internalName, string displayName, SPUrlFieldFormatType displayFormat) : this(internalName,displayName)
        {
            this.DisplayFormat = displayFormat;
        }
    }
}
