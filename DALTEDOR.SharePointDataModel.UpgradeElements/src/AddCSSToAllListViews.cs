/*
 * Inserts a content editor web part holding a stylesheet link tag into the page of every view of
 * one list or library, and removes it again on rollback. Apply and Rollback both call Initialize
 * first. Initialize resolves the list and builds the tag into the list and content fields.
 * Rollback therefore passes the removal call the same tag text that Apply added.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddCSSToAllListViews : IUpgardeElement
    {
        private SPList list;

        /// <summary>
        /// Путь к CSS-файлу, полный от корня сайта
        /// </summary>
        public string CSSPath { get; set; }

        public string ListInternalName { get; set; }
        public bool UseWebRelativeURL { get; set; }

        public bool IsLibrary { get; set; }

        public AddCSSToAllListViews()
        {
        }

        /// <summary>
        /// Leaves IsLibrary false, so the list is resolved as a plain list unless IsLibrary is set
        /// afterwards.
        /// </summary>
        public AddCSSToAllListViews(ListDefinition listDefinition, string cssPath, bool useWebRelativeURL)
        {
            ListInternalName = listDefinition.InternalName;
            CSSPath = cssPath;
            UseWebRelativeURL = useWebRelativeURL;
        }

        private string content;


        #region IElement Members

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            Initialize(web);

            foreach (SPView view in list.Views)
            {
                AddWebPartServiceInst.AddContentEditorWP(
                    web,
                    view.Url,
                    content,
                    PartChromeType.None);
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            Initialize(web);

            foreach (SPView view in list.Views)
            {
                AddWebPartServiceInst.RemoveContentEditorWP(web, view.Url, content);
            }
        }

        #endregion

        internal AddWebPartService AddWebPartServiceInst
        {
            get { return new AddWebPartService(); }
        }

        internal ListService ListServiceInst
        {
            // Each access builds a new ListService carrying the current IsLibrary flag, so
            // IsLibrary must be set before Apply or Rollback runs.
            get { return new ListService {IsLibrary = IsLibrary}; }
        }

        private void Initialize(SPWeb web)
        {
            list = ListServiceInst.GetList(web, ListInternalName);

            string path = CSSPath;

            // With UseWebRelativeURL set, the path is joined to the web's URL: "/sites/a" and
            // "Style/x.css" give "/sites/a/Style/x.css". Otherwise CSSPath is used exactly as
            // given.
            if (UseWebRelativeURL)
                path = SPUtility.ConcatUrls(web.ServerRelativeUrl, path);

            content = "<link rel=\"stylesheet\" type=\"text/css\" href='" + path + "'/>";
        }
    }
}
