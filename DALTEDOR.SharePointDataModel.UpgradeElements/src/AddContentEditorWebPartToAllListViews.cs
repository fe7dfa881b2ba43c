/*
 * Adds a content editor web part to every view page of a list. It builds one
 * AddContentEditorWebPartToPage per view with the same settings. Each is paired with its own
 * context dictionary, and the list of pairs is stored in the shared context. Each pair is then
 * applied. Rollback reads that list back and rolls each pair back with its own dictionary, so
 * Rollback depends on Apply having stored it.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddContentEditorWebPartToAllListViews : IUpgardeElement
    {
        /// <summary>
        /// Context key under which the per-view steps are stored for Rollback.
        /// </summary>
        private const string WebPartAddersKey = "WebPartAdders1";
        public string Content { get; set; }
        public string ContentFilePath { get; set; }
        public string TitleIconImageUrl { get; set; }
        public string DestZoneName { get; set; }
        public string WebPartTitle { get; set; }
        public System.Web.UI.WebControls.WebParts.PartChromeType WebPartChromeType { get; set; }

        public int DestZoneIndex { get; set; }

        public AddContentEditorWebPartToAllListViews()
        {
            DestZoneName = string.Empty;
            WebPartTitle = "Контент";
        }

        public string ListInternalName { get; set; }
        public bool IsLibrary { get; set; }
        /// <summary>
        /// Builds a new service on each access, so the current IsLibrary is always used.
        /// </summary>
        private ListService ListServiceInst { get { return new ListService() { IsLibrary = IsLibrary }; } }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // Each child step gets its own dictionary, so their context keys cannot collide.
            var webPartAdders = new List<Tuple<Dictionary<string, object>, AddContentEditorWebPartToPage>>();
            SPList list = ListServiceInst.GetList(web, ListInternalName);
            SPViewCollection views = list.Views;
            foreach (SPView view in views)
            {
                // For a subweb, PageUrl has the web's URL stripped off. For example, view
                // "/sites/a/Lists/X/AllItems.aspx" in web "/sites/a" gives
                // "/Lists/X/AllItems.aspx". The root web keeps the full URL.
                var addWebPartElem = new AddContentEditorWebPartToPage()
                {
                    Content = Content,
                    ContentFilePath = ContentFilePath,
                    DestZoneName = DestZoneName,
                    TitleIconImageUrl = TitleIconImageUrl,
                    WebPartChromeType = WebPartChromeType,
                    WebPartTitle = WebPartTitle,
                    PageUrl = web.IsRootWeb ? view.ServerRelativeUrl : ReplaceFirst(view.ServerRelativeUrl, web.ServerRelativeUrl, string.Empty),
                    DestZoneIndex = DestZoneIndex,
                };

                webPartAdders.Add(Tuple.Create(new Dictionary<string, object>(), addWebPartElem));
            }
            // The list is stored before any child runs, so a Rollback after a partial failure
            // still finds every step. Add throws if the key is already in the context.
            context.Add(WebPartAddersKey, webPartAdders);
            foreach (Tuple<Dictionary<string, object>, AddContentEditorWebPartToPage> tuple in webPartAdders)
            {
                tuple.Item2.Apply(model, web, tuple.Item1);
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var webPartAdders =
              context[WebPartAddersKey] as List<Tuple<Dictionary<string, object>, AddContentEditorWebPartToPage>>;

            foreach (Tuple<Dictionary<string, object>, AddContentEditorWebPartToPage> tuple in webPartAdders)
            {
                tuple.Item2.Rollback(model, web, tuple.Item1);
            }
        }

        /// <summary>
        /// Replaces only the first occurrence. For example, ReplaceFirst("/a/b/a", "/a", "") gives
        /// "/b/a". Text without the search string is returned unchanged.
        /// </summary>
        private string ReplaceFirst(string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

    }
}
