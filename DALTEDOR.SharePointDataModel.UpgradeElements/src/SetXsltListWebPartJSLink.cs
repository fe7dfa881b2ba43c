using Microsoft.SharePoint.WebPartPages;
using System;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{

    /// <summary>
    /// Установить для вебпарта JS Link
    /// </summary>
    public class SetXsltListWebPartJSLink: SetWebPartProperty
    {
        /// <summary>
        /// URL до JS скрипта
        /// </summary>
        public String JSLinkURL
        {
            get;
            set;
        }

        protected override void ChangeWebPartProperty(WebPart webPart)
        {
            BaseXsltListWebPart wp = webPart as XsltListViewWebPart;
            wp.JSLink = JSLinkURL;
        }
    }
}
