/*
 * Maintains each task's TaskChainIds, a semicolon-separated list of the IDs of the tasks it
 * descends from plus its own ID. A task gets a chain only once. A plain task starts its own chain.
 * A redirected task inherits the chain stored in the current user's newest redirect record, marks
 * those parent tasks Redirected and deletes the user's redirect records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Daltedor.TaskExecution.Core;
using Daltedor.TaskExecution.Repository;

namespace Daltedor.TaskExecution.BL
{
	public class TaskChainManager
	{
		[Dependency]
		public DaltedorTaskExecutionRepositoryFactory RepositoryFactory { get; set; }

		public TasksExecutionRedirectedTaskListRepository RedirectedTaskListRepository
		{
			get { return RepositoryFactory.TasksExecutionModule.RedirectedTaskListRepository; }
		}

		public TasksExecutionTaskExecutionListRepository TaskRepository
		{
			get { return RepositoryFactory.TasksExecutionModule.TaskExecutionListRepository; }
		}

		public void AddTaskToTaskChain(SPWeb web, int taskId)
		{
            TasksExecutionTaskExecutionListEntity task = TaskRepository.GetEntityById(web, taskId);
            TasksExecutionRedirectedTaskListEntity[] redirectedTaskItems = GetLastCreatedTaskChainIds(web);
            // A task that already has a chain is left untouched, so repeated calls do not rebuild
            // it.
            if (string.IsNullOrEmpty(task.TaskChainIds))
            {
                if (task.IsRedirectedTask)
                {
                    // Only the newest record (highest ID) is used, and First throws if the user
                    // has none. For example, "9;;12;" splits into 9 and 12, with the empty part
                    // skipped.
                    int[] ints = redirectedTaskItems
                        .First()
                        .ParentTaskChainIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(id => Convert.ToInt32(id))
                        .Distinct()
                        .ToArray();
                    
                    SetRedirectedTasksStatus(web, ints);
                    // Every record returned for the user is deleted, not only the newest one read
                    // above.
                    DeleteRedirectedTaskChainItems(redirectedTaskItems, web);

                    List<int> ids = ints.ToList();
                    ids.Add(task.ID);
                    // IDs are sorted numerically and joined with no trailing separator. For
                    // example, parents 12 and 9 plus task 15 give "9;12;15", while a plain task 15
                    // gets "15;".
                    string taskChainIds = ids.OrderBy(id => id).Select(id => id.ToString()).Aggregate((id,res)=>id+";"+res);
                    task.TaskChainIds = taskChainIds;
                }                
                else
                {
                    task.TaskChainIds = taskId + ";";                    
                }
                TaskRepository.Update(task,web);
            }
		}

        private TasksExecutionRedirectedTaskListEntity[] GetLastCreatedTaskChainIds(SPWeb web)
        {            
            return RedirectedTaskListRepository
                    .GetRedirectedTasksItemsForCurrentUser(web)
                    .OrderByDescending(t => t.ID)
                    .ToArray();
        }

        private void DeleteRedirectedTaskChainItems(TasksExecutionRedirectedTaskListEntity[] redirectedTaskItems, SPWeb web)
        {
            RedirectedTaskListRepository.DeleteRange(redirectedTaskItems,web);
        }

        private void SetRedirectedTasksStatus(SPWeb web, int[] taskIds)
        {
            var parentTasks = TaskRepository.GetTasksByIdCollection(web, taskIds);
            foreach (var pTask in parentTasks)
            {
                pTask.Status = TaskStatus.Redirected;
                TaskRepository.Update(pTask, web);
            }
        }
	}
}
