/*
 * Supplies AddWebPartToPage with a list view web part bound to one list and, optionally, to one of
 * that list's views.
 */
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.SharePoint.Interoperation.Service;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddListViewWebPartToPage : AddWebPartToPage
    {
        #region Properties

        public string ListInternalName { get; set; }
        public string ViewDisplayName { get; set; }
        public bool IsLibrary { get; set; }

        #endregion

        public override WebPart FillWebPartProperties(SPWeb web)
        {
            // The service's IsLibrary flag is set from this element before the list is looked up.
            var listService = new ListService() { IsLibrary = IsLibrary };
            SPList list = listService.GetList(web, ListInternalName);

            var listViewWebPart = new ListViewWebPart();
            listViewWebPart.ListId = list.ID;
        	// Both the list ID and the view ID are written in the "B" GUID format, which wraps the
        	// digits in braces.
        	listViewWebPart.ListName = list.ID.ToString("B");

            // With an empty or null ViewDisplayName, no ViewGuid is set on the part.
            if (!string.IsNullOrEmpty(ViewDisplayName))
            {
                var listViewService = new ListViewService();
                SPView listView = listViewService.GetByDisplayName(web, list, ViewDisplayName);
                listViewWebPart.ViewGuid = listView.ID.ToString("B");
            }
            
            return listViewWebPart;
        }
    }
}
