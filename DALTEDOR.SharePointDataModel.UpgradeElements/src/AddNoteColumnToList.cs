/*
 * Adds a multi-line text column to a list. The line count falls back to 6 unless a
 * NoteColumnDefinition supplies it. AddFieldToList chooses a service overload by whether
 * RichTextMode is set, then sets the line count.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{

    public class AddNoteColumnToList : AddColumnToList
    {
        public bool AppendOnly { get; set; }

        public bool RichText { get; set; }

        public SPRichTextMode? RichTextMode { get; set; }

        public int NumberOfLines { get; set; }

        public AddNoteColumnToList()
        {
            NumberOfLines = 6;
        }

        public AddNoteColumnToList(ColumnDefinition columnDefinition
            ):base(columnDefinition)
        {
            NumberOfLines = 6;
        }

        public AddNoteColumnToList(ListDefinition listDefinition, ColumnDefinition columnDefinition
        ) : base(listDefinition,columnDefinition)
        {
            NumberOfLines = 6;
        }

        /// <summary>
        /// All four note settings come from the definition, including NumberOfLines, so a
        /// definition holding 0 gives 0 rather than 6.
        /// </summary>
        public AddNoteColumnToList(ListDefinition listDefinition, NoteColumnDefinition noteColumnDefinition
            ):base(listDefinition, noteColumnDefinition)
        {
            RichTextMode = noteColumnDefinition.RichTextMode;
            NumberOfLines = noteColumnDefinition.NumberOfLines;
            AppendOnly = noteColumnDefinition.AppendOnly;
            RichText = noteColumnDefinition.RichText;
        }


        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            // AppendOnly and a rich text mode reach the service only in this branch; the overload
            // below takes neither.
            if (RichTextMode.HasValue)
            {
                ListFieldServiceInst.CreateNote(web, list, InternalName, DisplayName, RichTextMode.Value, RichText,
                    AppendOnly, SkipIfColumnExist);
                ListFieldServiceInst.SetNumberOfLinesForNoteField(web, list, InternalName, NumberOfLines);
            }
            else
            { 
                ListFieldServiceInst.CreateNote(web, list, InternalName,DisplayName, RichText, SkipIfColumnExist);
                ListFieldServiceInst.SetNumberOfLinesForNoteField(web, list, InternalName, NumberOfLines);
            }
        }
 

    }
}
