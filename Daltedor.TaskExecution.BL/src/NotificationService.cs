/*
 * Sends task e-mail notifications through the injected EmailNotifier and NotificationPolicy. Each
 * public method builds a NotificationContext with the web, site, current task and an event type
 * string, logs an info message and calls Notify. The overdue-task digest uses the
 * TaskExecutionNotificationContext subclass to carry both task arrays and the recipient. Every
 * method catches any exception, logs it as an error and returns normally, so a failed send never
 * reaches the caller.
 */
using System;
using System.Linq;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.Logging;
using DALTEDOR.Notification;
using DALTEDOR.SharePoint.Interoperation.Service;
using Daltedor.TaskExecution.Repository;

namespace Daltedor.TaskExecution.BL
{
    public class NotificationService
    {
        [Dependency]
        public PrincipalService PrincipalService { get; set; }
        [Dependency]
        public NotificationPolicy NotificationPolicy { get; set; }
        [Dependency]
        public EmailNotifier EmailNotifier { get; set; }
        [Dependency]
        public ILog Logger { get; set; }
        [Dependency]
        public DaltedorTaskExecutionRepositoryFactory RepositoryFactory { get; set; }

        /// <summary>
        /// Builds one digest for a single recipient. Both arrays must be non-null; otherwise the
        /// resulting NullReferenceException is only logged.
        /// </summary>
        public void JobNotify(SPWeb web,SPUser sendToUser, TasksExecutionTaskExecutionListEntity[] expiresTasks, TasksExecutionTaskExecutionListEntity[] failuredTasks)
        {            
            try
            {
                Logger.Info("Отправка уведомления о просроченных задачах", "");
                // CurrentEntity is the first task of the first array, falling back to the first
                // task of the second array, and is null when both are empty. EventType is
                // "TaskExpires" only when the second array is empty, otherwise "TaskFailed".
                NotificationContext context = new TaskExecutionNotificationContext
                {                    
                    CurrentEntity = expiresTasks.FirstOrDefault() ?? failuredTasks.FirstOrDefault(),                    
                    Web = web,
                    Site = web.Site,                                       
                    ExpiresTasks = expiresTasks,
                    FailuredTasks = failuredTasks,
                    EventType = failuredTasks.Length == 0 ? "TaskExpires" : "TaskFailed",
                    SendToUser = sendToUser              
                };
                EmailNotifier.Notify(NotificationPolicy, context, null, "");
            }
            catch (Exception exc)
            {
                Logger.Error("Произошла ошибка при отправке письма ", exc, "");
            }
        }

		public void NotifyTaskAdded(SPItemEventProperties properties)
		{
			try
			{
				// Unlike the other methods, this one derives the context from the list item event
				// properties, using the repository factory and the principal service.
				NotificationContext context = NotificationContext.Create(properties, RepositoryFactory, PrincipalService);
				Logger.Info(string.Format("Отправка уведомления. Создана новая задача. ИД элемента: {0}", properties.ListItemId), "");
				EmailNotifier.Notify(NotificationPolicy, context, null, "");
			}
			catch (Exception exc)
			{
				Logger.Error("Произошла ошибка при отправке письма ", exc, "");
			}
		}

		public void NotifyAssignedToChanged(SPWeb web, TasksExecutionTaskExecutionListEntity newEntity)
		{
			try
			{
				// The assignee and status notifications differ only in the EventType string and
				// the log text.
				NotificationContext context = new NotificationContext
				{
					Web = web,
					Site = web.Site,
					CurrentEntity = newEntity,
					EventType = "AssignedToChanged"
				};
				Logger.Info(string.Format("Отправка уведомления. Изменился исполнитель задачи. ИД задачи: {0}", newEntity.ID), "");
				EmailNotifier.Notify(NotificationPolicy, context, null, "");
			}
			catch (Exception exc)
			{
				Logger.Error("Произошла ошибка при отправке письма ", exc, "");
			}
		}

		public void NotifyStatusChanged(SPWeb web, TasksExecutionTaskExecutionListEntity newEntity)
		{
			try
			{
				NotificationContext context = new NotificationContext
				{
					Web = web,
					Site = web.Site,
					CurrentEntity = newEntity,
					EventType = "StatusChanged"
				};
				Logger.Info(string.Format("Отправка уведомления. Изменился статус задачи. ИД задачи: {0}", newEntity.ID), "");
				EmailNotifier.Notify(NotificationPolicy, context, null, "");
			}
			catch (Exception exc)
			{
				Logger.Error("Произошла ошибка при отправке письма ", exc, "");
			}
		}
    }
}
