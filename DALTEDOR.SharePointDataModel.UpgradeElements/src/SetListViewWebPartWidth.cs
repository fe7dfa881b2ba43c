/*
 * Sets the width of a list view web part, as the property-change step of the SetWebPartProperty
 * base.
 */
using System.Web.UI.WebControls.WebParts;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetListViewWebPartWidth : SetWebPartProperty
    {
        /// <summary>
        /// Passed as a string, unchanged, to the part's Width.
        /// </summary>
        public string Width { get; set; }

        protected override void ChangeWebPartProperty(WebPart webPart)
        {
            (webPart as Microsoft.SharePoint.WebPartPages.ListViewWebPart).Width = Width;
        }
    }
}
