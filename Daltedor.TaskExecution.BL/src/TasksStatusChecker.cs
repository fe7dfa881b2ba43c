/*
 * Decides whether the current user may move tasks to a new status. Users with full access always
 * pass, and users without access cause an exception. Everyone else is checked against
 * status-change rules read from a list under elevated privileges.
 */
using System;
using System.Linq;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.Core;
using Daltedor.TaskExecution.Core;
using Daltedor.TaskExecution.Repository;
using TaskStatus = Daltedor.TaskExecution.Core.TaskStatus;

namespace Daltedor.TaskExecution.BL
{
    public class TasksStatusChecker{
        [Dependency]
        public DaltedorTaskExecutionRepositoryFactory RepositoryFactory { get; set; }
        public TasksExecutionTaskStatusChangeRulesRepository TaskStatusChangeRulesRepository
        {
            get {return RepositoryFactory.TasksExecutionModule.TaskStatusChangeRulesRepository;}
        }

        public bool TaskCollectionCanChangeStatus(SPWeb web, TasksExecutionTaskExecutionListEntity[] taskCollection,TaskStatus newStatus)
        {
            // All returns true for an empty collection and stops at the first task that fails. An
            // exception thrown for any task propagates.
            return taskCollection.All(task => TaskCanChangeStatus(web, task, newStatus));
        }

        public bool TaskCanChangeStatus(SPWeb web, TasksExecutionTaskExecutionListEntity task, TaskStatus newStatus)
        {
            if (task.UserHaveFullAccessToTask(web.CurrentUser))
                return true;
            if (task.UserHaventAccessToTask(web, web.CurrentUser))
                throw new ApplicationException(
                    string.Format(
                        "Невозможно изменить статус задачи {0}. Не выполняются следующие условия:" +
                        "\n\tТекущий пользователь является инициатором задачи" +
                        "\n\tТекущий пользователь является исполнителем задачи" +
                        "\n\tТекущий пользователь не является администратором\n",
                        task.Title));
            // This line is reached only when the user has neither full access nor no access, so
            // the rules decide.
            return IsStatusCanBeChanged(web, task.Status, newStatus);
        }

        private bool IsStatusCanBeChanged(SPWeb userweb, TaskStatus status, TaskStatus newStatus)
        {
            bool result = false;
            
            SPSecurity.RunWithElevatedPrivileges(() =>
            {
                // The site and web are reopened by ID inside the elevated delegate so the rules
                // list is read with elevated rights. The caller's web keeps the user's identity.
                using (SPSite site = new SPSite(userweb.Site.ID))
                {
                    using (SPWeb web = site.OpenWeb(userweb.ID))
                    {
                        var configs = TaskStatusChangeRulesRepository.GetAllEntities(web, false);
                        var currentConfig =
                            configs.FirstOrDefault(e => e.Title == status.GetDescription());
                        // A rule is found by its Title matching the current status description.
                        // The change is allowed when the CanBeChangedTo text contains the new
                        // status description as a substring. A missing rule or an empty field
                        // yields false.
                        if (currentConfig != null && currentConfig.CanBeChangedTo != null && currentConfig.CanBeChangedTo.ToString().Contains(newStatus.GetDescription()))
                            result = true;
                    }
                }
            });
            return result;
        }

    }
}
