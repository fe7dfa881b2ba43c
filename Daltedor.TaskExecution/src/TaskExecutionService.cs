/*
 * A WCF service with two POST operations returns JSON strings built as key/value pairs. The
 * constructor makes sure the Unity configuration exists before it injects Logger and
 * TasksStatusManagerInst, and both operations depend on that order. CheckUserInGroup opens the
 * site from the given URL and reports whether the current user belongs to the portal's staff
 * group. ChangeTaskStatus takes its site from the current request context and hands the task IDs
 * to TasksStatusManagerInst. Both catch every exception and return its message under "result"
 * rather than failing the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.Core;
using DALTEDOR.Logging;
using DALTEDOR.SharePoint.Unity;
using Daltedor.TaskExecution.BL;
using Daltedor.TaskExecution.Core;
using Daltedor.TaskExecution.Initialization;

namespace Daltedor.TaskExecution
{
    /// <summary>
    /// Сервис взаимодействия с приложением исполнения поручений
    /// </summary>
    [ServiceBehavior]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [UnityContainer("DaltedorTaskExecution.UnityContainer")]
    public class TaskExecutionService : ITaskExecutionService, IUnityContainerOwner
    {
        /// <summary>
        /// Unity-контейнер
        /// </summary>
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Логгер, используемый для диагностики работы
        /// </summary>
        [Dependency]
        public ILog Logger { get; set; }

        /// <summary>
        /// Менеджер, обрабатывающий состояния задач
        /// </summary>
        [Dependency]
        public TasksStatusManager TasksStatusManagerInst { get; set; }

        /// <summary>
        /// Конструктор настройка unity-контейнера
        /// </summary>
        public TaskExecutionService()
        {
            // This must come before BuildUp. Without it, there is no container configuration from
            // which the dependency properties can be resolved.
            DaltedorTaskExecutionUnityConfiguration.EnsureConfigured();
            UnityLocator.BuildUp(this);
        }

        /// <summary>
        /// Проверить наличие пользователя в рабочей группе
        /// </summary>
        /// <param name="webUrl">Адрес сервера</param>
        /// <returns>Результат проверки</returns>
        public string CheckUserInGroup(string webUrl)
        {
            Logger.Info("Проверка наличия пользователя в группе. WebUrl: " + webUrl);
            try
            {
                // The SPSite is created here, so it is disposed here, together with both webs
                // opened from it.
                using (var site = new SPSite(webUrl))
                {
                    // OpenWeb without arguments opens the web addressed by webUrl, which can be a
                    // subsite rather than the root web.
                    using (var webPortal = site.OpenWeb())
                    {
                        using (var webCollaboration = site.OpenWeb(webPortal.GetTaskWebUrl()))
                        {
                            // The group name comes from the portal title. For example, the title
                            // "Отдел кадров" gives "Отдел кадров - сотрудники".
                            var groupName = webPortal.Title + " - сотрудники";

                            var groups = site.RootWeb.SiteGroups.Cast<SPGroup>();
                            // SingleOrDefault throws InvalidOperationException if more than one
                            // group matches. The catch below would then return that message as the
                            // result.
                            var group = groups.SingleOrDefault(e => e.Name == groupName);
                            // "result" holds the text "True" or "False" from bool.ToString, or a
                            // not-found message. Callers must compare strings rather than expect a
                            // JSON boolean.
                            string result = group != null
                                            ? group.ContainsCurrentUser.ToString()
                                            : string.Format("Группа {0} не найдена", groupName);
                            Logger.Info("Проверка наличия пользователя в группе. Результат: " + result);
                            return JsonHelper.ToJson(new[]
                            {
                                new KeyValuePair<string, object>("taskweb", webCollaboration.ServerRelativeUrl),
                                new KeyValuePair<string, object>("result", result)
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка в TaskExecutionService", ex);

                // On failure only "result" is returned. The "taskweb" key that success provides is
                // absent.
                return JsonHelper.ToJson(new[] { new KeyValuePair<string, object>("result", ex.Message) });
            }
        }

        /// <summary>
        /// Изменить статус задачи
        /// </summary>
        /// <param name="webUrl">Адрес сервера</param>
        /// <param name="taskStatus">Новый статус задачи</param>
        /// <param name="taskIds">Список ID задач</param>
        /// <param name="comment">Комментарий, ведущий к изменению задачи</param>
        /// <returns>Результат изменения</returns>
        public string ChangeTaskStatus(string webUrl, string taskStatus, string[] taskIds, string comment)
        {
            // A null taskIds is logged as empty, but it then reaches Select below, which throws
            // ArgumentNullException; the catch reports that.
            Logger.Info("Изменение статуса задач. WebUrl: " + webUrl + " TaskStatus: " + taskStatus + " TaskIDs: " + (taskIds != null ? string.Join(", ", taskIds) : ""));
            try
            {
                // Here webUrl is used only for logging. The site comes from SPContext, so the call
                // must run inside a SharePoint request. These context objects are not disposed;
                // only the web opened here is.
                var site = SPContext.Current.Site;
                var webPortal = site.RootWeb;
                using (var webCollaboration = site.OpenWeb(webPortal.GetTaskWebUrl()))
                {
                    // Each ID goes through Convert.ToInt32, so "12" becomes 12, a null string
                    // becomes 0, and a non-numeric string throws FormatException, which ends the
                    // whole batch.
                    var ids = taskIds.Select(id => Convert.ToInt32(id)).ToArray();
                    // The key "taskWebUrl" differs from "taskweb" in CheckUserInGroup, so clients
                    // have to read each operation's own key.
                    var result = JsonHelper.ToJson(new[]
                                                       {
                                                           new KeyValuePair<string, object>("result", TasksStatusManagerInst.ProcessTaskAction(webCollaboration, taskStatus, ids, comment)),
                                                           new KeyValuePair<string, object>("taskWebUrl", webCollaboration.ServerRelativeUrl),
                                                       });
                    Logger.Info("Изменение статуса задач. Результат: " + result);
                    return result;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка в TaskExecutionService", ex);

                // The inner message is appended with no separator. For example, "A" and an inner
                // "B" give "AB".
                return JsonHelper.ToJson(new[] { new KeyValuePair<string, object>("result", ex.Message + (ex.InnerException != null ? ex.InnerException.Message : "")) });
            }
        }
    }
}
