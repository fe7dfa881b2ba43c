/*
 * Puts a task list view web part on a department web page and takes it off again. Setup adds an
 * XsltListViewWebPart for TaskExecutionList and stores its ID in the web property bag under
 * "tasklistviewwebpartid". It then adds script and CSS references, locks down the web part's
 * options and audience, and wraps the "Об отделе" content editor text with a style rule that hides
 * the view. Uninstall undoes these steps in reverse. Several steps read the stored ID back, so the
 * property must be written before the page is configured and removed only after the steps that
 * need it.
 */
using DALTEDOR.Logging;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Daltedor.TaskExecution.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;

namespace Daltedor.TaskExecution.BL
{
    public class TaskViewSetup
    {

        /// <summary>
        /// Shared by both public methods to log failures, with the web URL and page URL as extra
        /// values.
        /// </summary>
        ILog log = new Logger() { ApplicationName = "Daltedor.TaskExecution" };

        /// <summary>
        ///  Активирует компонент TaskView
        /// </summary>
        /// <param name="departmentWeb">SPWeb объект отдела </param>
        /// <param name="pageUrl">Страница на которую добавляется компонент TaskView</param>
        public void SetupTasksViewOnPage(SPWeb departmentWeb, string pageUrl)
        {
            try
            {
                // Uninstall uses the same default, so both methods act on the same page when no
                // URL is given.
                if (string.IsNullOrEmpty(pageUrl))
                    pageUrl = "default.aspx";

                // The first value that Apply puts in the dictionary is taken as the new web part's
                // ID. If Apply adds nothing, First throws, and the error is logged and rethrown.
                Dictionary<string, object> result = AddTaskViewToPage(departmentWeb, pageUrl);

                SaveWebPartIdInDepartmentWebProperties(departmentWeb, result.Values.First().ToString());

                // Must run after the ID is saved, because SetupDepartmentHomePage reads the ID
                // from the property bag rather than from the result.
                AddContentEditorWebParts(departmentWeb, pageUrl);

                SetupDepartmentHomePage(departmentWeb, pageUrl);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex, new[] { "WebUrl: ", departmentWeb.Url, "PageUrl: ", pageUrl });
                // Rethrows after logging so the caller sees the failure. Uninstall, by contrast,
                // only logs.
                throw;
            }
        }

        private static Dictionary<string, object> AddTaskViewToPage(SPWeb departmentWeb, string pageUrl)
        {
            var taskViewUpgradeElement = new AddViewToPage
            {
                DestPageRelativeUrl = pageUrl,
                DestZoneIndex = 1,
                DestZoneName = "Left",
                ListViewTitle = "Поручения",
                ListWebUrl = departmentWeb.GetTaskWebUrl(),
                SourceListInternalName = "TaskExecutionList",
                WebPartTitle = "Поручения",
                WebPartChromeType = System.Web.UI.WebControls.WebParts.PartChromeType.BorderOnly
            };

            Dictionary<string, object> result = new Dictionary<string, object>();
            // Apply fills the result dictionary the caller reads the web part ID from.
            taskViewUpgradeElement.Apply(null, departmentWeb, result);
            return result;
        }

        private void AddContentEditorWebParts(SPWeb departmentWeb, string pageUrl)
        {
            var taskUpgradeElements = GetTaskViewSetupUpgrageElements(pageUrl);
            foreach (var taskUpgradeElement in taskUpgradeElements)
            {
                taskUpgradeElement.Apply(null, departmentWeb, new Dictionary<string, object>());
            }
        }

        private void SaveWebPartIdInDepartmentWebProperties(SPWeb departmentWeb, string propertyValue)
        {
            try
            {
                // Unsafe updates are allowed only around the property bag write, and the finally
                // block turns them off again even if Update throws.
                departmentWeb.AllowUnsafeUpdates = true;
                departmentWeb.Properties["tasklistviewwebpartid"] = propertyValue;
                departmentWeb.Properties.Update();
            }
            finally
            {
                departmentWeb.AllowUnsafeUpdates = false;
            }
        }

        private void SetupDepartmentHomePage(SPWeb departmentWeb, string pageUrl)
        {
            string webPartId = departmentWeb.Properties["tasklistviewwebpartid"];
            var parentWeb = departmentWeb.Site.RootWeb;
            // Builds an absolute page URL from the department URL. For example, ".../dept1" and
            // "default.aspx" give ".../dept1/default.aspx".
            var homePage = parentWeb.GetFile(SPUtility.ConcatUrls(departmentWeb.Url, pageUrl));

            using (SPLimitedWebPartManager mgr = homePage.GetLimitedWebPartManager(System.Web.UI.WebControls.WebParts.PersonalizationScope.Shared))
            {
                // First throws if no list view web part on the page has the stored ID.
                var taskListWebPart = mgr.WebParts.OfType<XsltListViewWebPart>().First(wp => wp.ID == webPartId);
                // The filter is four semicolons followed by the web title plus a fixed suffix. For
                // example, the title "Finance" gives ";;;;Finance - сотрудники".
                taskListWebPart.AuthorizationFilter = ";;;;" + departmentWeb.Title + " - сотрудники";
                taskListWebPart.InplaceSearchEnabled = false;
                taskListWebPart.DisableViewSelectorMenu = true;
                mgr.SaveChanges(taskListWebPart);

                var aboutDepartmentWebPart = mgr.WebParts.OfType<ContentEditorWebPart>()
                                         .FirstOrDefault(wp => wp.Title == "Об отделе");
                if (aboutDepartmentWebPart != null)
                {
                    XmlDocument doc = new XmlDocument();
                    var contentElement = doc.CreateElement("p");
                    // Drops the first two characters of the web part ID and uses the rest in a
                    // "contains" attribute selector, so every div whose id includes it is hidden.
                    // For example, ID "g_abc" gives div[id*=abc]. The old text is kept inside a
                    // hidden div with class aboutDepartment. Because the markup is set through
                    // InnerText, it is stored as the text of a p element.
                    contentElement.InnerText = "<style type='text/css'>div[id*=" + taskListWebPart.ID.Substring(2) + "] { display:none; }</style>" +
                                               "<div class='aboutDepartment' style='display:none'>" + aboutDepartmentWebPart.Content.InnerText + "</div>";
                    aboutDepartmentWebPart.Content = contentElement;
                    mgr.SaveChanges(aboutDepartmentWebPart);
                }
            }
        }

        /// <summary>
        /// Удаляет компонент TaskView
        /// </summary>
        /// <param name="departmentWeb">SPWeb объект отдела</param>
        /// <param name="pageUrl">Страница с которой удаляется компонент TaskView</param>
        public void UninstallTaskViewFromPage(SPWeb departmentWeb, string pageUrl)
        {
            try
            {
                if (string.IsNullOrEmpty(pageUrl))
                    pageUrl = "default.aspx";

                RemoveTaskViewFromPage(departmentWeb, pageUrl);

                ResetAboutDepartmentWebPartVisibility(departmentWeb, pageUrl);

                RemoveWebPartIdFromWebProperties(departmentWeb);

                RemoveContentEditorWebParts(departmentWeb, pageUrl);
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so a failure stops the remaining steps
                // without the caller knowing.
                log.Error(ex.Message, ex, new[] { "WebUrl: ", departmentWeb.Url, "PageUrl: ", pageUrl });
            }
        }

        private void RemoveTaskViewFromPage(SPWeb departmentWeb, string pageUrl)
        {
            var taskViewUpgradeElement = new AddViewToPage
            {
                DestPageRelativeUrl = pageUrl,
                DestZoneIndex = 1,
                DestZoneName = "Left",
                ListViewTitle = "Задачи",
                ListWebUrl = departmentWeb.GetTaskWebUrl(),
                SourceListInternalName = "TaskExecutionList",
                WebPartTitle = "Поручения"
            };

            string webPartId = departmentWeb.Properties["tasklistviewwebpartid"];
            // Rollback is handed the stored ID under the key "WebPartId" to identify which web
            // part to remove.
            taskViewUpgradeElement.Rollback(null, departmentWeb, new Dictionary<string, object> { { "WebPartId", webPartId } });
        }

        private void ResetAboutDepartmentWebPartVisibility(SPWeb departmentWeb, string pageUrl)
        {
            // Opens the page relative to the department web itself, not through the root web as
            // setup does.
            var homePage = departmentWeb.GetFile(pageUrl);
            using (SPLimitedWebPartManager mgr = homePage.GetLimitedWebPartManager(System.Web.UI.WebControls.WebParts.PersonalizationScope.Shared))
            {
                var aboutDepartmentWebPart = mgr.WebParts.OfType<ContentEditorWebPart>().FirstOrDefault(wp => wp.Title == "Об отделе");

                string webPartContent = aboutDepartmentWebPart != null ? aboutDepartmentWebPart.Content.InnerText : null;
                // Content is changed only when it carries the wrapper added during setup. Without
                // the marker, the web part is left untouched.
                if (aboutDepartmentWebPart != null &&
                    webPartContent.Contains("<div class='aboutDepartment'"))
                {
                    XmlDocument doc = new XmlDocument();
                    var contentElement = doc.CreateElement("p");
                    // Removing the last six characters drops the closing "</div>" of the wrapper.
                    // The opening div and the style rule are then stripped, and the rule is
                    // rebuilt from the stored ID. The property must therefore still exist at this
                    // point.
                    contentElement.InnerText = webPartContent.Remove(webPartContent.Length - 6)
                        .Replace("<div class='aboutDepartment' style='display:none'>", "")
                        .Replace("<style type='text/css'>div[id*=" + departmentWeb.Properties["tasklistviewwebpartid"].Substring(2) + "] { display:none; }</style>", "");
                    aboutDepartmentWebPart.Content = contentElement;
                    mgr.SaveChanges(aboutDepartmentWebPart);
                }
            }
        }

        /// <summary>
        /// Rolls back the same reference list that setup applied, so the same scripts and
        /// stylesheet are removed.
        /// </summary>
        private void RemoveContentEditorWebParts(SPWeb departmentWeb, string pageUrl)
        {
            var taskUpgradeElements = GetTaskViewSetupUpgrageElements(pageUrl);
            foreach (var taskUpgradeElement in taskUpgradeElements)
            {
                taskUpgradeElement.Rollback(null, departmentWeb, new Dictionary<string, object>());
            }
        }

        private void RemoveWebPartIdFromWebProperties(SPWeb departmentWeb)
        {
            // Runs after the view and the about-department content have been handled, since both
            // of those steps read this property.
            departmentWeb.Properties.Remove("tasklistviewwebpartid");
            departmentWeb.Properties.Update();
        }

        private List<AddFileReferenceToPage> GetTaskViewSetupUpgrageElements(string pageUrl)
        {
            var result = new List<AddFileReferenceToPage>();
            // Each entry targets the given page. The list is applied and rolled back in this
            // order.
            result.Add(new AddJavaScriptToPage { ScriptPath = "/_layouts/15/jQuery/jquery-1.10.2.min.js", PageUrl = pageUrl });
            result.Add(new AddJavaScriptToPage { ScriptPath = "/_layouts/15/DALTEDOR.JavaScript2013/DALTEDOR.Javascript.js", PageUrl = pageUrl });
            result.Add(new AddJavaScriptToPage { ScriptPath = "/_layouts/15/Daltedor.TaskExecution/js/TaskListView.js", PageUrl = pageUrl });
            result.Add(new AddCSSToPage { CSSPath = "/_layouts/15/Daltedor.TaskExecution/css/ListViewStyle.css", PageUrl = pageUrl });
            return result;
        }
    }
}
