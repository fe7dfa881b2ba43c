/*
 * Puts a script tag for a JavaScript file into one named view of a list or library by adding a
 * content editor web part to that view's page, and removes it on rollback. Apply and Rollback each
 * rebuild the same tag from the web's URL and ScriptPath. This lets the removal call receive
 * exactly the content that Apply added. Apply also logs the file and the view.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.Utilities;
using Microsoft.Office.Server.Diagnostics;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddJavaScriptToListView : IUpgardeElement
    {
        /// <summary>
        /// Путь к js-файлу, полный от корня сайта
        /// </summary>
        public string ScriptPath { get; set; }

        public string ListInternalName { get; set; }

        public string ViewTitle { get; set; }

        public bool IsLibrary { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var listService = new ListService { IsLibrary = IsLibrary };
            var list = listService.GetList(web, ListInternalName);

            // ScriptPath is treated as relative to this web: "/sites/a" and "Scripts/x.js" give
            // "/sites/a/Scripts/x.js".
            var relativeScriptPath = SPUtility.ConcatUrls(web.ServerRelativeUrl, ScriptPath);
            var scriptTag = "<script type='text/javascript' src='" + relativeScriptPath + "'></script>";

            PortalLog.LogString("AddJavaScriptToListView. Добавление js-файла {0} на представление {1}",
                                relativeScriptPath, ViewTitle);

            // The view is looked up by its title, not by its URL.
            var view = list.Views[ViewTitle];
            PortalLog.LogString("Получено представление {0} с URL {1}",
                                ViewTitle, view.Url);


            AddWebPartServiceInst.AddContentEditorWP(
                web,
                view.Url,
                scriptTag,
                PartChromeType.None);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var listService = new ListService { IsLibrary = IsLibrary };
            var list = listService.GetList(web, ListInternalName);

            var relativeScriptPath = SPUtility.ConcatUrls(web.ServerRelativeUrl, ScriptPath);
            // This tag is built the same way as in Apply, because the removal call is given this
            // exact text.
            var scriptTag = "<script type='text/javascript' src='" + relativeScriptPath + "'></script>";

            var view = list.Views[ViewTitle];
            AddWebPartServiceInst.RemoveContentEditorWP(web, view.Url, scriptTag);
        }

        internal AddWebPartService AddWebPartServiceInst
        {
            get { return new AddWebPartService(); }
        }
    }
}
