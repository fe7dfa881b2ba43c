/*
 * Turns in-place search of a list view web part on or off through the SetWebPartProperty callback.
 */
using Microsoft.SharePoint.WebPartPages;
using System;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Скрывает кнопку поиска вебпарта
    /// </summary>
    public class SetXsltListViewWebPartInplaceSeacrh : SetWebPartProperty
    {
        /// <summary>
        /// Разрешен поиск из вебпарта
        /// </summary>
        public Boolean InplaceSearchEnabled
        {
            get;
            set;
        }

        protected override void ChangeWebPartProperty(WebPart webPart)
        {
            // The setting is applied only as an XsltListViewWebPart property.
            XsltListViewWebPart wp = webPart as XsltListViewWebPart;
            wp.InplaceSearchEnabled = InplaceSearchEnabled;
        }
    }
}
