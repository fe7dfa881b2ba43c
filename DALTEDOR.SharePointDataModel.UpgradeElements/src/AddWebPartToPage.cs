/*
 * Serves as the base for elements that put one web part on a page. Apply asks the subclass to
 * build and configure the part through FillWebPartProperties and makes PageURL server-relative by
 * prefixing the web's URL. It then hands the part, zone and index to AddWebPartService.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class AddWebPartToPage : IUpgardeElement
    {
        public string PageURL { get; set; }
        public string ZoneID { get; set; }
        public int ZoneIndex { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            WebPart webPartToAdd = FillWebPartProperties(web);
            var addWebPartService = new AddWebPartService();
            var pageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, PageURL);
            addWebPartService.AddWebPartToPage(web, pageUrl, webPartToAdd, ZoneID, ZoneIndex);
        }

        /// <summary>
        /// Apply calls this once, before the page URL is resolved.
        /// </summary>
        public abstract WebPart FillWebPartProperties(SPWeb web);

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
