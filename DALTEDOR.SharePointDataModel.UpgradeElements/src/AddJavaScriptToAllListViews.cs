/*
 * Adds a script tag, held in a chromeless content editor web part, to every view page of a list,
 * and removes it again. Apply and Rollback both call Initialize first, which resolves the list and
 * builds the script tag into the two shared fields. They then loop over all of the list's views.
 * Rollback rebuilds the tag from the current properties rather than reading it from the context,
 * so removal matches only if ScriptPath and AddWebServerRelativeUrl are unchanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using System.Web.UI.WebControls.WebParts;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.Logging;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddJavaScriptToAllListViews : IUpgardeElement
    {
        /// <summary>
        /// Set by Initialize and read by the view loops; they are valid only after Initialize has
        /// run.
        /// </summary>
        private SPList list;
        private String content;

        #region properties
        public String ScriptPath { get; set; }

        public String ListInternalName { get; set; }

        public bool IsLibrary { get; set; }

        public bool AddWebServerRelativeUrl { get; set; }
        #endregion
        #region constructor
        public AddJavaScriptToAllListViews() { }

        /// <summary>
        /// Takes the list name and the library flag from the definition so that the right list or
        /// library is resolved.
        /// </summary>
        public AddJavaScriptToAllListViews(ListDefinition listDefinition, String scriptPath, bool addWebServerRelativeUrl) {
            ListInternalName = listDefinition.InternalName;
            IsLibrary = listDefinition.IsLibrary;
            ScriptPath = scriptPath;
            AddWebServerRelativeUrl = addWebServerRelativeUrl;
        }
        #endregion

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            Initialize(web);

            // Each view's own page URL gets one web part. A view created after Apply is not
            // touched by Rollback's loop unless it exists by then.
            foreach (SPView view in list.Views)
                AddWebPartServiceInst.AddContentEditorWP(web, view.Url, content, PartChromeType.None);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            Initialize(web);

            foreach (SPView view in list.Views)
                AddWebPartServiceInst.RemoveContentEditorWP(web, view.Url, content);
        }

        #region service
        internal AddWebPartService AddWebPartServiceInst
        {
            get {
                return new AddWebPartService();
            }
        }

        /// <summary>
        /// IsLibrary is copied into each new service, so it decides how GetList looks up the list.
        /// </summary>
        internal ListService ListServiceInst
        {
            get {
                return new ListService {
                    IsLibrary = IsLibrary
                };
            }
        }
        #endregion

        #region
        /// <summary>
        /// Must run before any use of list or content, because both Apply and Rollback depend on
        /// it.
        /// </summary>
        private void Initialize(SPWeb web) {
            var scriptPath = ScriptPath;
            list = ListServiceInst.GetList(web, ListInternalName);
            // For example, web "/sites/a" and "js/app.js" give "/sites/a/js/app.js"; without the
            // flag the path is used as given.
            if (AddWebServerRelativeUrl){
                scriptPath = SPUtility.ConcatUrls(web.ServerRelativeUrl, scriptPath);
            }
            content = "<script type='text/javascript' src='" + scriptPath + "'></script>";
        }
        #endregion
    }
}
