/*
 * Describes a multi-line text column with rich-text and line-count settings. FieldType is fixed to
 * Note, which the base switch maps to string.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel
{
    public class NoteColumnDefinition : ColumnDefinition
    {
        public SPRichTextMode RichTextMode { get; set; }

        public bool RichText { get; set; }
        public int NumberOfLines { get; set; }
        public bool AppendOnly { get; set; }

        public override SPFieldType FieldType
        {
            get { return SPFieldType.Note; }
        }

        public NoteColumnDefinition()
        {
            // The parameterless constructor leaves NumberOfLines at 0, while the named constructor
            // sets it to 6.
            RichText = true;
            RichTextMode = SPRichTextMode.Compatible;
        }

        public NoteColumnDefinition(string internalName, string displayName)
        {
            RichTextMode = SPRichTextMode.Compatible;
            this.InternalName = internalName;
            this.DisplayName = displayName;
            this.RichText = true;
            this.NumberOfLines = 6;
        }
    }
}
