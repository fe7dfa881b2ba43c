/*
 * Switches server-side rendering of a list view web part through the SetWebPartProperty callback.
 */
using Microsoft.SharePoint.WebPartPages;
using System;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;
namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Задает серверную отрисовку вебпарта
    /// </summary>
    public class SetXsltViewWebPartServerRender: SetWebPartProperty
    {
        public Boolean ServerRender
        {
            get;
            set;
        }

        protected override void ChangeWebPartProperty(WebPart webPart)
        {
            // ServerRender is an XsltListViewWebPart property.
            XsltListViewWebPart wp = webPart as XsltListViewWebPart;
            wp.ServerRender = ServerRender;
        }
    }
}
