/*
 * Helper operations for web parts on SharePoint pages. It can create a web part from the site
 * collection's gallery, find parts by title, rename them, change their chrome, remove them, add
 * them, and add a script-bearing content editor part. Page-level edits either go through
 * WebPartProcessService or open a shared-scope SPLimitedWebPartManager directly. Most operations
 * act on the first part whose title matches exactly, looked up through Get. Add and remove write
 * progress messages to PortalLog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Runtime.Remoting;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.Caml;
using DALTEDOR.Core;
using Microsoft.Office.Server.Diagnostics;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebPartService
    {
        /// <summary>
        /// Each of these properties builds a new service on every access.
        /// </summary>
        public GetByQueryService GetByQueryServiceInst { get { return new GetByQueryService(); } }

        public ListService ListServiceInst { get { return new ListService(); } }

        public WebPartProcessService WebPartProcessServiceInst { get { return new WebPartProcessService(); } }

        /// <summary>
        /// The gallery is always taken from the site collection's root web. The method returns null
        /// when that web has no web part catalog or when no file matches.
        /// </summary>
        public virtual WebPart GetFromGallery(SPWeb web, string webPartFileName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(webPartFileName, "webPartName");

            WebPart result = null;
            var webPartGallery = web.Site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog);
            if (webPartGallery != null)
            {
                result = GetFromGallery(webPartGallery, webPartFileName);
            }
            return result;
        }

        private WebPart GetFromGallery(SPList webPartGallery, string webPartFileName)
        {
            CheckHelper.CheckNull(webPartGallery, "webPartGallery");
            CheckHelper.CheckNull(webPartFileName, "webPartName");

            WebPart result = null;
            // The query matches the gallery file name with ".webpart" appended, so "Tasks" is
            // looked up as "Tasks.webpart".
            var webPartItems = GetByQueryServiceInst.GetItemsByFieldData(webPartGallery, new FieldData
            {
                FieldName = "FileLeafRef",
                FieldType = "File",
                FieldValue = webPartFileName + ".webpart"
            });
            if (webPartItems != null && webPartItems.Count > 0)
            {
                // Only the first matching item is used. Its stored type and assembly names drive
                // Activator.CreateInstance. The unwrapped object is cast to WebPart, which throws
                // if the created type is not a WebPart.
                var webPartType = webPartItems[0].GetFormattedValue("WebPartTypeName");
                var webPartAssembly = webPartItems[0].GetFormattedValue("WebPartAssembly");
                var objectHandle = Activator.CreateInstance(webPartAssembly, webPartType);
                result = (WebPart)objectHandle.Unwrap();
            }

            return result;
        }

        public virtual List<WebPart> Get(SPLimitedWebPartManager webPartManager, string webPartTitle)
        {
            CheckHelper.CheckNull(webPartManager, "webPartManager");
            CheckHelper.CheckNull(webPartTitle, "webPartTitle");
            // The title comparison is an exact, case-sensitive string equality. The result is an
            // empty list when nothing matches.
            var result = webPartManager.WebParts.Cast<WebPart>().Where(wp => wp.Title == webPartTitle).ToList();
            return result;
        }

        public virtual void SetTasksTimeLineVisibility(SPWeb web, string pageUrl, string tasksWebPartTitle, bool isVisible)
        {
            var props = new WebPartProperties
            {
                Title = tasksWebPartTitle,
                IsShowTimelineIfAvailable = isVisible
            };
            
            WebPartProcessServiceInst.Process(web, pageUrl, props, SetTasksTimeLineVisibility);
        }

        /// <summary>
        /// First throws when no part has the given title. The first match must be an
        /// XsltListViewWebPart, because the "as" cast yields null for other types before the
        /// property is set.
        /// </summary>
        public virtual void SetTasksTimeLineVisibility(SPLimitedWebPartManager webPartManager, WebPartProperties properties)
        {
            var wpService = new WebPartService();
            using (var tasksWebPart = wpService.Get(webPartManager, properties.Title).First())
            {
                Contract.Assert(tasksWebPart != null);
                var xsltLVWebPart = tasksWebPart as XsltListViewWebPart;
                xsltLVWebPart.ShowTimelineIfAvailable = properties.IsShowTimelineIfAvailable;
                webPartManager.SaveChanges(tasksWebPart);
            }
        }

        /// <summary>
        /// All parts with the given title receive setAction, and each is saved afterwards by
        /// WebPartProcessService.
        /// </summary>
        public virtual void SetProperties(SPWeb web, string pageUrl, string webPartTitle, Action<WebPart> setAction)
        {
            WebPartProcessServiceInst.Process(web, pageUrl, webPartTitle, setAction);
        }

        /// <summary>
        /// Only the first part with the title is deleted. If the page does not exist, the method
        /// logs this and returns before opening a manager.
        /// </summary>
        public void RemoveWebPart(SPWeb web, string pageUrl, string wpTitle)
        {
            PortalLog.LogString("UpgradeElements. Удаление веб-части '{0}' со страницы '{1}'", wpTitle, pageUrl);
            web.AllowUnsafeUpdates = true;
            var spFile = web.GetFile(pageUrl);
            if (spFile == null || !spFile.Exists)
            {
                PortalLog.LogString("UpgradeElements. Cтраница '{0}' не найдена", pageUrl);
                return;
            }

            using (SPLimitedWebPartManager lwMgr = spFile.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {

                WebPart wp = Get(lwMgr, wpTitle).FirstOrDefault();
                if (wp != null)
                {
                    lwMgr.DeleteWebPart(wp);
                    PortalLog.LogString("UpgradeElements. Веб-часть удалена.");
                }
                else
                    PortalLog.LogString("UpgradeElements. Веб-часть отсутствует");
            }
            // The web is updated even when no part was found.
            web.Update();
        }

        /// <summary>
        /// Добавление веб-части на веб страницу
        /// </summary>
        public void AddWebPartToPage(SPWeb web, string pageUrl, Microsoft.SharePoint.WebPartPages.WebPart wp)
        {
            // wp.Title is read here for the log message before the null check further down, so wp
            // must be non-null.
            PortalLog.LogString("UpgradeElements. Добавление веб-части '{0}' на страницу '{1}'", wp.Title, pageUrl);
            web.AllowUnsafeUpdates = true;
            var spFile = web.GetFile(pageUrl);
            if (spFile == null || !spFile.Exists)
            {
                PortalLog.LogString("UpgradeElements. Cтраница '{0}' не найдена", pageUrl);
                return;
            }

            using (SPLimitedWebPartManager lwMgr = spFile.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                if (wp != null)
                {
                    // The part is added with an empty zone ID at index 0 and saved before the web
                    // is updated.
                    lwMgr.AddWebPart(wp, string.Empty, 0);
                    lwMgr.SaveChanges(wp);
                    web.Update();
                    web.AllowUnsafeUpdates = false;
                    PortalLog.LogString("UpgradeElements. Веб-часть добавлена.");
                }
            }
        }

        /// <summary>
        /// Builds a div whose text is a script tag pointing at scriptPath. It wraps the div in a
        /// chromeless ContentEditorWebPart and adds it through AddWebPartToPage, which also does
        /// the page-existence check.
        /// </summary>
        public void AddScriptToPage(SPWeb web, string pageUrl, string scriptPath, string title)
        {
            var doc = new System.Xml.XmlDocument();
            var element = doc.CreateElement("div");
            var value = "<script type='text/javascript' src='" + scriptPath + "'></script>";
            element.InnerText = value;

            var wp = new ContentEditorWebPart()
            {
                Content = element,
                Title = title,
                ChromeType = PartChromeType.None
            };
            AddWebPartToPage(web, pageUrl, wp);
        }

        /// <summary>
        /// Renames only the first part whose title equals wpOldTitle and does nothing if none
        /// match. The manager is taken straight from the web by URL, and the file is not updated
        /// separately.
        /// </summary>
        public void ChangeWebPartTitle(SPWeb web, string pageUrl, string wpOldTitle, string wpNewTitle)
        {
            using (SPLimitedWebPartManager lwMgr = web.GetLimitedWebPartManager(pageUrl, PersonalizationScope.Shared))
            {
                WebPart wp = Get(lwMgr, wpOldTitle).FirstOrDefault();

                if (wp != null)
                {
                    wp.Title = wpNewTitle;
                    lwMgr.SaveChanges(wp);
                }
            }
        }

        /// <summary>
        /// Same first-match lookup as ChangeWebPartTitle, but it sets the chrome type instead of
        /// the title.
        /// </summary>
        public void SetWebPartChromeType(SPWeb web, string pageUrl, string wpTitle, PartChromeType chromeType)
        {
            using (SPLimitedWebPartManager lwMgr = web.GetLimitedWebPartManager(pageUrl, PersonalizationScope.Shared))
            {
                WebPart wp = Get(lwMgr, wpTitle).FirstOrDefault();

                if (wp != null)
                {
                    wp.ChromeType = chromeType;
                    lwMgr.SaveChanges(wp);
                }
            }
        }
    }
}
