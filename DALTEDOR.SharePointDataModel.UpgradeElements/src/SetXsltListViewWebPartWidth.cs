/*
 * Sets the width of a list view web part through the SetWebPartProperty callback.
 */
using Microsoft.SharePoint.WebPartPages;
using System;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Задает ширину вебпарта
    /// </summary>
    public class SetXsltListViewWebPartWidth : SetWebPartProperty
    {
        /// <summary>
        /// Ширина
        /// </summary>
        public String Width
        {
            get;
            set;
        }

        protected override void ChangeWebPartProperty(WebPart webPart)
        {
            // The cast to the SharePoint WebPart class reaches its string Width property instead
            // of the ASP.NET one typed as Unit.
            XsltListViewWebPart wp = webPart as XsltListViewWebPart;
            ((Microsoft.SharePoint.WebPartPages.WebPart)wp).Width = Width;
        }
    }
}
