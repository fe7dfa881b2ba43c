/*
 * Adds a content editor web part to a single page, given by a web-relative URL, and can remove it
 * again. Apply can first load the web part content from a file. It records the page URL and the
 * final content in the shared context, then adds the part to the page at the full server-relative
 * URL. Rollback removes the part by passing that stored URL and content back to AddWebPartService,
 * so the context must come from Apply.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using System.IO;
using System.Web.UI.WebControls.WebParts;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddContentEditorWebPartToPage:IUpgardeElement
    {
        private const String PageUrlKey = "PageUrl";
        private const String WebPartContentKey = "WebPartContent";

        /// <summary>
        /// A random per-instance suffix, so several instances can store their keys in one shared
        /// context without clashing, as happens when AddContentEditorWebPartToListForm applies one
        /// per form.
        /// </summary>
        private readonly String instanceKeySuffix = "_" + Guid.NewGuid().ToString("N");

        #region properties
        public string PageUrl { get; set; }

        public string Content { get; set; }

        public string ContentFilePath { get; set; }

        public string TitleIconImageUrl { get; set; }

        public string DestZoneName { get; set; }

        public string WebPartTitle { get; set; }

        public PartChromeType WebPartChromeType { get; set; }

        public int DestZoneIndex { get; set; }
        #endregion

        #region constructor
        public AddContentEditorWebPartToPage()
        {
            DestZoneIndex = 0;
            DestZoneName =  String.Empty;
            TitleIconImageUrl=  String.Empty;
            WebPartChromeType=  PartChromeType.None;
            WebPartTitle =  String.Empty;
        }
        #endregion

        
        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            context.Add(PageUrlKey + instanceKeySuffix, this.PageUrl);

            // A non-empty ContentFilePath replaces Content with the whole text of the file, opened
            // read-only. The file must exist, or File.Open throws.
            if (!String.IsNullOrEmpty(ContentFilePath))
            {
                using (var c = File.Open(ContentFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var text = new StreamReader(c))
                {
                    Content = text.ReadToEnd();
                }
            }

            // This is stored after the file is read, so Rollback passes the text that was actually
            // added.
            context.Add(WebPartContentKey + instanceKeySuffix, this.Content);

            // Prefixes the web's server-relative URL to the web-relative PageUrl.
            var url = SPUtility.ConcatUrls(web.ServerRelativeUrl, PageUrl);
            AddWebPartServiceInst.AddContentEditorWP(web, url, Content, TitleIconImageUrl, DestZoneName, WebPartTitle, DestZoneIndex, WebPartChromeType);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // Rollback uses the values Apply stored, not the current properties.
            AddWebPartServiceInst.RemoveContentEditorWP(web, (String)context[PageUrlKey + instanceKeySuffix], (String)context[WebPartContentKey + instanceKeySuffix]);
        }

        #region service
        /// <summary>
        /// A new service is created on each read; no state is kept between calls.
        /// </summary>
        internal AddWebPartService AddWebPartServiceInst
        {
            get {
                return new AddWebPartService();
            }
        }

        internal ListService ListServiceInst
        {
            get {
                return new ListService();
            }
        }
        #endregion
    }
}
