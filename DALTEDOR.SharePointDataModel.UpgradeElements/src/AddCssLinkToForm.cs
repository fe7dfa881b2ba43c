/*
 * Links a stylesheet into one form page of a list by adding a chromeless content editor web part
 * that holds a link tag. Apply resolves the list and the page URL for the chosen page type, builds
 * the tag, stores the URL and the tag in the shared context, and then adds the part. Rollback
 * removes the part matched by those stored values.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using System.Web.UI.WebControls.WebParts;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCssLinkToForm: IUpgardeElement
    {
        private const String PageUrlKey = "PageUrl";
        private const String WebPartContentKey = "WebPartContent";


        #region Constructors
        public AddCssLinkToForm()
        {

        }

        /// <summary>
        /// Takes only the list's internal name from the definition.
        /// </summary>
        public AddCssLinkToForm(ListDefinition listDefinition, PAGETYPE pageType, string cssPath, bool useWebRelativeURL)
        {
            ListInternalName = listDefinition.InternalName;
            PageType = pageType;
            SrcPath = cssPath;
            UseWebRelativeURL = useWebRelativeURL;
        }
        #endregion

        #region Properties
        public string ListInternalName { get; set; }

        public PAGETYPE PageType { get; set; }

        public String SrcPath { get; set; }

        public bool UseWebRelativeURL { get; set; }
        #endregion

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = ListServiceInst.GetByInternalName(web, ListInternalName);
            var url = ListServiceInst.GetUrlByPageType(list, PageType);
            var scriptPath = SrcPath;
            // When UseWebRelativeURL is set, SrcPath is joined onto the web's server-relative URL.
            // For example, web "/sites/a" and "Style/x.css" give "/sites/a/Style/x.css". Otherwise
            // SrcPath is used as it is.
            if (UseWebRelativeURL)
                scriptPath = SPUtility.ConcatUrls(web.ServerRelativeUrl, SrcPath);
            // SrcPath goes into a single-quoted href attribute without escaping.
            var webPartContent = "<link rel='stylesheet' type='text/css' href='" + scriptPath + "' />";

            // The keys are fixed, without a per-instance suffix, so Add throws if another element
            // has already stored them in this context.
            context.Add(PageUrlKey, url);
            context.Add(WebPartContentKey, webPartContent);

            AddWebPartServiceInst.AddContentEditorWP(web, url, webPartContent, PartChromeType.None);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // Removal passes the exact tag text stored by Apply.
            AddWebPartServiceInst.RemoveContentEditorWP(web, (String)context[PageUrlKey], (String)context[WebPartContentKey]);
        }

        #region service
        internal AddWebPartService AddWebPartServiceInst
        {
            get {
                return new AddWebPartService();
            }
        }

        internal ListService ListServiceInst
        {
            get
            {
                return new ListService();
            }
        }
        #endregion
    }
}
