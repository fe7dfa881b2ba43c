/*
 * Adds a hyperlink column to a list using the display format in SPUrlFieldFormatType, which the
 * definition constructors copy from DisplayFormat.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddUrlColumnToList : AddColumnToList
    {
        public SPUrlFieldFormatType SPUrlFieldFormatType { get; set; }

        /// <summary>
        /// Leaves SPUrlFieldFormatType at the enum's default value.
        /// </summary>
        public AddUrlColumnToList()
        {
            
        }

        public AddUrlColumnToList(UrlColumnDefinition columnDefinition):base(columnDefinition)
        {
            SPUrlFieldFormatType = columnDefinition.DisplayFormat;
        }

        public AddUrlColumnToList(ListDefinition listDefinition, UrlColumnDefinition columnDefinition)
            : base(listDefinition, columnDefinition)
        {
            SPUrlFieldFormatType = columnDefinition.DisplayFormat;
        }
        
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            // No SkipIfColumnExist value is passed here, unlike in the text and note column
            // elements.
            ListFieldServiceInst.CreateUrl(web, list, InternalName, DisplayName, SPUrlFieldFormatType);
        }
    }
}
