/*
 * Upgrade element that adds one item, built from a map of field internal names to values, to a
 * list or library found by internal name. Rollback does nothing.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddListItem : IUpgardeElement
    {
        public string ListInternalName;
        public Dictionary<string, object> FieldInternalNameToValueDict;
        public bool IsLibrary;

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            // IsLibrary tells ListService whether the name refers to a library or to a list.
            var listService = new ListService { IsLibrary = IsLibrary };
            var list = listService.GetList(web, ListInternalName);
            var listItemService = new ListItemService();
            listItemService.Add(web, list, FieldInternalNameToValueDict);

        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
        }
    }
}
