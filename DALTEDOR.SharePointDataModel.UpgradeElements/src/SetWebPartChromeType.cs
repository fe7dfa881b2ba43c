/*
 * Sets the chrome type of a web part, as a SetWebPartProperty subclass whose override assigns
 * PartChromeType to the part it is given.
 */
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetWebPartChromeType : SetWebPartProperty
    {
        public PartChromeType PartChromeType { get; set; }

        /// <summary>
        /// This is an alias of the inherited PageRelativeUrl; both names read and write the same
        /// value.
        /// </summary>
        public string PageUrl
        {
            get
            {
                return PageRelativeUrl;
            }
            set
            {
                PageRelativeUrl = value;
            }
        }

        protected override void ChangeWebPartProperty(System.Web.UI.WebControls.WebParts.WebPart webPart)
        {
            webPart.ChromeType = PartChromeType;
        }
    }
}
