/*
 * Puts a link to a page of the web into a content editor web part on a given page, and removes
 * that web part again on rollback. Apply first records the page URL and the web-relative link in
 * the shared context, because Rollback reads them from there rather than from this element's
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary> Добавляет ссылку на страницу </summary>
    public class AddLinkContentToPage : IUpgardeElement
    {
        /// <summary> Server-relative url страницы </summary>
        public string PageUrl { get; set; }
        /// <summary> Web-relative url ссылки </summary>
        public string WebRelativeUrl { get; set; }

        public string LinkTitle { get; set; }
        public string TitleIconImageUrl { get; set; }
        public string DestZoneName { get; set; }
        public string WebPartTitle { get; set; }
        public PartChromeType WebPartChromeType { get; set; }
        public int DestZoneIndex { get; set; }

        /// <summary>
        /// These are fixed context keys; Rollback casts the values stored under them back to
        /// strings.
        /// </summary>
        private const string PageUrlKey = "PageUrl";
        private const string WebPartContentKey = "WebPartContent";

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            context.Add(PageUrlKey, PageUrl);
            context.Add(WebPartContentKey, WebRelativeUrl);

            // PageUrl is passed on as given, while the link is made server-relative: a web at
            // "/sites/a" with WebRelativeUrl "Pages/X.aspx" gives "/sites/a/Pages/X.aspx".
            string webPartContent = SPUtility.ConcatUrls(web.ServerRelativeUrl, WebRelativeUrl);

			// Guarantees that the href starts with a slash even when the concatenated URL does
			// not.
			if (!webPartContent.StartsWith("/"))
				webPartContent = "/" + webPartContent;
				
            string contentEditorWPContent = string.Format("<a href='{0}'>{1}</a>", webPartContent, LinkTitle);
            new AddWebPartService().AddContentEditorWP(
                web, PageUrl, contentEditorWPContent, TitleIconImageUrl, DestZoneName, WebPartTitle, DestZoneIndex, WebPartChromeType);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            new AddWebPartService().RemoveContentEditorWP(
                web, (string)context[PageUrlKey], (string)context[WebPartContentKey]);
        }

		public AddLinkContentToPage()
		{
			DestZoneIndex = 0;
			DestZoneName = string.Empty;
			TitleIconImageUrl = string.Empty;
			WebPartChromeType = PartChromeType.None;
			WebPartTitle = string.Empty;
		}
    }
}
