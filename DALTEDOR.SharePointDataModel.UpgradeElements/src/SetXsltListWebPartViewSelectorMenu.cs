/*
 * Turns the view selector menu of a list view web part on or off through the SetWebPartProperty
 * callback.
 */
using Microsoft.SharePoint.WebPartPages;
using System;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Скрыть выпадающий список представлений
    /// </summary>
    public class SetXsltListWebPartViewSelectorMenu : SetWebPartProperty
    {
        public Boolean DisableViewSelectorMenu
        {
            get;
            set;
        }

        protected override void ChangeWebPartProperty(WebPart webPart)
        {
            // The flag is written as an XsltListViewWebPart property.
            XsltListViewWebPart wp = webPart as XsltListViewWebPart;
            wp.DisableViewSelectorMenu = DisableViewSelectorMenu;
        }
    }
}
