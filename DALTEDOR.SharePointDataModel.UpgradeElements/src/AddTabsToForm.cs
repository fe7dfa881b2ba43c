/*
 * Puts a tabbed layout on one form page of a list. Apply looks up the list and the form URL for
 * PageType, then builds an inline script that defines returnTabsObjects() from
 * TabsNameToFieldsIntNameDict. It adds that script to the page as a chromeless content editor web
 * part, then runs an AddJavaScriptToForm element with the same context to link the tab script
 * file. The script text is stored in the context under "WebPartContent1" so that Rollback can
 * remove the matching web part from each page listed under "PageUrls".
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Publishing;
using System.Web.UI.WebControls.WebParts;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddTabsToForm : IUpgardeElement
    {
        private const string PageUrlsKey = "PageUrls";
        private const string WebPartContentKey = "WebPartContent";
        private const string WebPartContentKey1 = "WebPartContent1";

        /// <summary>
        /// Returns a new ListService on every access, so no instance is shared between calls.
        /// </summary>
        internal ListService ListServiceInst
        {
            get { return new ListService(); }
        }

        AddWebPartService AddWebPartServiceInst
        {
            get { return new AddWebPartService(); }
        }

        public string ListInternalName { get; set; }
        public Dictionary<string, string[]> TabsNameToFieldsIntNameDict { get; set; }
        public global::Microsoft.SharePoint.PAGETYPE PageType { get; set; }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            SPList list = ListServiceInst.GetList(web, ListInternalName);
            string url = ListServiceInst.GetUrlByPageType(list, PageType);
            string tabFile = null;
            // Both view page types get the view script; every other page type, such as new and
            // edit forms, gets Tabs.js.
            switch (PageType)
            {
                case PAGETYPE.PAGE_VIEWFORM:
                case PAGETYPE.PAGE_VIEWPAGE:
                    tabFile = "/_layouts/15/jQuery/ListFormTabs/TabsView.js";
                    break;
                default:
                    tabFile = "/_layouts/15/jQuery/ListFormTabs/Tabs.js";
                    break;
            }
            string scriptTag = "<script type='text/javascript'>" + GetTabObject() + "</script>";
            // IDictionary.Add throws if the key is already present, so a context can take only one
            // AddTabsToForm apply.
            context.Add(WebPartContentKey1, scriptTag);

            AddWebPartServiceInst.AddContentEditorWP(web, url, scriptTag, PartChromeType.None);
            var tabsExtension = new AddJavaScriptToForm { ListInternalName = ListInternalName, PageType = PageType, IsLibrary = false, ScriptPath = tabFile, UseWebRelativeURL = true};
            tabsExtension.Apply(model, web, context);
        }

        /// <summary>
        /// Builds a JavaScript function that returns an array of [tabName, [fieldName, ...]]
        /// entries in dictionary order. Example: {"General": ["Title", "Body"]} yields var tabsObj
        /// = [["General", ["Title", "Body"]],]; return tabsObj; A null dictionary throws when it is
        /// enumerated.
        /// </summary>
        private string GetTabObject()
        {
            string html = "function returnTabsObjects() {var tabsObj = [";
            foreach (var pair in this.TabsNameToFieldsIntNameDict)
            {
                html = html + "[\"" + pair.Key + "\", [\"";
                for (var i = 0; i < pair.Value.Length; i++ )
                {
                    if (i == 0)
                        html += pair.Value[i];
                    else
                        html = html + "\", \"" + pair.Value[i];
                }
                html += "\"]], ";
            }
            // Removes the final character, which is the space after the last comma, then closes
            // the array and the function.
            html = html.Remove(html.Length - 1, 1) + "]; return tabsObj; }";
            return html;
        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            // Expects the context to hold a List<string> of page URLs and both script texts; both
            // content editor parts are removed from every listed page.
            var pageUrls = context[PageUrlsKey] as List<string>;
            foreach (var pageUrl in pageUrls)
            {
                AddWebPartServiceInst.RemoveContentEditorWP(web, pageUrl, (string)context[WebPartContentKey]);
                AddWebPartServiceInst.RemoveContentEditorWP(web, pageUrl, (string)context[WebPartContentKey1]);
            }
        }
    }
}
