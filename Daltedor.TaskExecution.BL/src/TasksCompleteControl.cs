/*
 * Groups uncompleted tasks by recipient user and sends each user one digest of overdue and
 * soon-due tasks through NotificationService.JobNotify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Daltedor.TaskExecution.Core;
using Daltedor.TaskExecution.Repository;
using DALTEDOR.Core;
using Extensions = Daltedor.TaskExecution.Core.Extensions;

namespace Daltedor.TaskExecution.BL
{
    public class TasksCompleteControl
    {
		[Dependency]
		public DaltedorTaskExecutionRepositoryFactory RepositoryFactory { get; set; }
		public TasksExecutionTaskExecutionListRepository TaskRepository
		{
			get { return RepositoryFactory.TasksExecutionModule.TaskExecutionListRepository; }
		}

		[Dependency]
		public NotificationService NotificationService { get; set; }

		public void Check(SPWeb web)
		{
			// Only the first AssignedTo entry counts. A user is keyed by their own ID; otherwise
			// the LookupId is read as a site group, and every member gets the task, so a
			// three-member group yields three entries.
			var tasksByUsers = TaskRepository.GetUncompletedTasks(web)
				.Where(t => t.AssignedTo != null)
				.SelectMany(e =>
					e.AssignedTo.First().User != null ? new[] { new KeyValuePair<int, TasksExecutionTaskExecutionListEntity>(e.AssignedTo.First().User.ID, e) } :
					web.SiteGroups.GetByID(e.AssignedTo.First().LookupId).Users.Cast<SPUser>().Select(u => new KeyValuePair<int, TasksExecutionTaskExecutionListEntity>(u.ID, e)))
				.ToMultiDictionary();

            foreach (var user in tasksByUsers.Keys)
			{
                var expiresTasks = tasksByUsers[user]
					.Where(t => Extensions.RoundDate(t.DueDate, web) < DateTime.Now.Date)
					.ToArray();

                // A soon-due task has a rounded due date of today or later and is under seven
                // whole days away. TimeSpan.Days truncates, so 6 days 23 hours counts as 6.
                var failuredTasks = tasksByUsers[user]
					.Where(t => t.DueDate.HasValue && Extensions.RoundDate((DateTime)t.DueDate, web) >= DateTime.Now.Date && (Extensions.RoundDate((DateTime)t.DueDate, web) - DateTime.Now).Days < 7)
					.ToArray();

                // The soon-due list goes into JobNotify's first array and the overdue list into
                // its second, so EventType is "TaskFailed" whenever the user has an overdue task.
                if (expiresTasks.Length > 0 || failuredTasks.Length > 0)
                    NotificationService.JobNotify(web, web.SiteUsers.GetByID(user), failuredTasks, expiresTasks);
                
			}
		}
	}
}
