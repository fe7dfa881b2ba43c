/*
 * Adds a single-line text column to a list. The constructors only forward to the base class, and
 * AddFieldToList passes the inherited DefaultValue and SkipIfColumnExist to
 * ListFieldService.CreateText.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddTextColumnToList : AddColumnToList
    {
      
        public AddTextColumnToList()
        {
            
        }

        public AddTextColumnToList(ColumnDefinition columnDefinition): base(columnDefinition)
        {
            
        }

        public AddTextColumnToList(ListDefinition listDefinition, ColumnDefinition columnDefinition)
            : base(listDefinition, columnDefinition)
        {
          
        }
        
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            ListFieldServiceInst.CreateText(web, list, InternalName, DisplayName,DefaultValue, SkipIfColumnExist);
        }
    }
}
