/*
 * Adds a content editor web part with no chrome to the form page of a list, chosen by PageType;
 * the web part's content is a script tag. Apply stores the page URL and the exact web part content
 * in the shared context. Rollback reads both back to remove that web part, so it needs the context
 * that Apply filled.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddJavaScriptToForm : IUpgardeElement
    {
        private const string PageUrlsKey = "PageUrls";
        private const string WebPartContentKey = "WebPartContent";

        public string ListInternalName { get; set; }

        public PAGETYPE PageType { get; set; }

        public string ScriptPath { get; set; }

        public bool IsLibrary { get; set; }

        public bool UseWebRelativeURL { get; set; }

        public AddJavaScriptToForm() { }

        public AddJavaScriptToForm(ListDefinition listDefinition, PAGETYPE pageType, string scriptPath, bool useWebRelativeURL)
        {
            ListInternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
            PageType = pageType;
            ScriptPath = scriptPath;
            UseWebRelativeURL = useWebRelativeURL;

        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetList(web, ListInternalName);

            var pageUrls = new List<string>();

            var script = ScriptPath;

            // With UseWebRelativeURL the path is joined to the web's server-relative URL: for
            // example, "/sites/a" and "Scripts/f.js" give "/sites/a/Scripts/f.js". Otherwise
            // ScriptPath is used as given.
            if (UseWebRelativeURL)
                script = SPUtility.ConcatUrls(web.ServerRelativeUrl, script);

            var webPartContent = "<script type='text/javascript' src='" + script + "'></script>";

            var url = ListServiceInst.GetUrlByPageType(list, PageType);
            AddWebPartServiceInst.AddContentEditorWP(web, url, webPartContent, PartChromeType.None);

            pageUrls.Add(url);

            // These keys are fixed, and IDictionary.Add throws when a key already exists, so one
            // context can hold the data of only one such element.
            context.Add(PageUrlsKey, pageUrls);
            context.Add(WebPartContentKey, webPartContent);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var pageUrls = context[PageUrlsKey] as List<string>;

            foreach (var url in pageUrls)
            {
                AddWebPartServiceInst.RemoveContentEditorWP(web, url, (string)context[WebPartContentKey]);
            }
        }

        internal AddWebPartService AddWebPartServiceInst
        {
            get { return new AddWebPartService(); }
        }

        internal ListService ListServiceInst
        {
            // A new ListService carrying this element's IsLibrary flag is built on each access.
            get { return new ListService { IsLibrary = IsLibrary }; }
        }
    }
}
