/*
 * Applies one user action to a set of tasks. ProcessTaskAction loads the tasks, adds any comment
 * to their execution notes in memory and dispatches on the action name. Each handler asks
 * TasksStatusChecker whether every task may take the target status, then saves each task. A
 * refused check throws ApplicationException for the whole batch before any task is saved.
 */
using System;
using System.Linq;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.Repository.Entities;
using Daltedor.TaskExecution.Core;
using Daltedor.TaskExecution.Repository;

namespace Daltedor.TaskExecution.BL
{   
    public class TasksStatusManager
    {
        [Dependency]
        public DaltedorTaskExecutionRepositoryFactory RepositoryFactory { get; set; }
        [Dependency]
        public TasksStatusChecker StatusChecker { get; set; }

		public TasksExecutionTaskExecutionListRepository TaskRepository
		{
			get{return RepositoryFactory.TasksExecutionModule.TaskExecutionListRepository;}
		}

		public string ProcessTaskAction(SPWeb web, string action, int[] taskIds, string comment)
		{            
			var tasks = TaskRepository.GetTasksByIdCollection(web, taskIds);            
            
            // The comment is HTML-encoded and joined to an existing note with "\n<br>". It is
            // saved only by the Update calls in the handlers, so an unrecognised action drops it.
            if (!string.IsNullOrWhiteSpace(comment))
            {
				foreach (var task in tasks)
				{
                    task.ExecutionNote += (string.IsNullOrWhiteSpace(task.ExecutionNote) ? string.Empty : "\n<br>") + SPHttpUtility.HtmlEncode(comment);
				}
            }

			switch (action)
			{
                case "Accept":
					AcceptTaskCollection(web, tasks);
                    
                    break;
				case "Complete":
					CompleteTaskCollection(web, tasks);

					break;
				case "Redirect":
					RedirectTaskCollection(web, tasks);

					break;
				case "Cancel":
					CancelTaskCollection(web, tasks);
					
					break;
			}
            // "OK" is returned for every action that does not throw, including unrecognised ones.
            return "OK";
		}

		private void RedirectTaskCollection(SPWeb web, TasksExecutionTaskExecutionListEntity[] tasks)
		{
			if (StatusChecker.TaskCollectionCanChangeStatus(web, tasks, TaskStatus.Redirected))
			{
			    TasksExecutionRedirectedTaskListRepository redirectedTaskRepository =
			        RepositoryFactory.TasksExecutionModule.RedirectedTaskListRepository;
			    // The record joins the tasks' chains with ";", e.g. "9;" and "12;" give "9;;12;",
			    // which AddTaskToTaskChain later splits, skipping empty parts. An empty task array
			    // makes Aggregate throw.
			    var redEntity = new TasksExecutionRedirectedTaskListEntity
			    {
			        ParentTaskChainIds = tasks.Select(t => t.TaskChainIds).Aggregate((tId, row) => tId + ";" + row)
			    };
			    redirectedTaskRepository.Add(redEntity, web);
			    // Tasks are saved with their new notes but keep their status here.
			    // TaskChainManager sets the parents to Redirected when the follow-up task is
			    // chained.
			    foreach (var task in tasks)
			        TaskRepository.Update(task, web);
			}
			else
				throw new ApplicationException("Невозможно переназначить поручения из-за их статуса");
		}

		private void AcceptTaskCollection(SPWeb web, TasksExecutionTaskExecutionListEntity[] tasks)
		{
			if (StatusChecker.TaskCollectionCanChangeStatus(web, tasks, TaskStatus.InWork))
			    SetTasksStatus(web, tasks, TaskStatus.InWork);
			else
				throw new ApplicationException("Невозможно принять поручения в работу из-за их статуса");
		}

		private void CompleteTaskCollection(SPWeb web, TasksExecutionTaskExecutionListEntity[] tasks)
		{
			if (StatusChecker.TaskCollectionCanChangeStatus(web, tasks, TaskStatus.Completed))
			{
                SetTasksStatus(web, tasks, TaskStatus.Completed);
			}
			else
				throw new ApplicationException("Невозможно исполнить поручения из-за их статуса");
		}

		private void CancelTaskCollection(SPWeb web, TasksExecutionTaskExecutionListEntity[] tasks)
		{
			if (StatusChecker.TaskCollectionCanChangeStatus(web, tasks, TaskStatus.Canceled))            
                SetTasksStatus(web, tasks, TaskStatus.Canceled);
            
			else
				throw new ApplicationException("Невозможно отклонить поручения из-за их статуса");
		}

        /// <summary>
        /// Each task is updated separately, so a failure part-way leaves the earlier tasks already
        /// saved with the new status.
        /// </summary>
        private void SetTasksStatus(SPWeb web, TasksExecutionTaskExecutionListEntity[] tasks, TaskStatus status)
        {
            foreach (var entity in tasks)
            {
                entity.Status = status;
                TaskRepository.Update(entity, web);
            }
        }
	}    
}
