/*
 * Removes the web part with the given title from a page, after turning the web-relative PageUrl
 * into a server-relative one; for example, a web at "/sites/a" and "Pages/Home.aspx" give
 * "/sites/a/Pages/Home.aspx".
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RemoveWebPartFromPage : IUpgardeElement
    {
        public string PageUrl { get; set; }
        public string WebPartTitle { get; set; }
        private WebPartService webPartService = new WebPartService();

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            string fullPageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, PageUrl);
            webPartService.RemoveWebPart(web, fullPageUrl, WebPartTitle);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
