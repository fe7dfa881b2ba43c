/*
 * Builds the notification policy for task execution list items, with one rule per event. Each rule
 * names who receives the message, its subject and its Razor template. Status and assignee changes
 * share one recipient function, and new items go to the assignees. The expiry and overdue events
 * send a statistics message to a user taken from the event context.
 */
namespace Daltedor.TaskExecution.Initialization
{
    using System;
    using System.Linq;
    using Microsoft.SharePoint;
    using DALTEDOR.SharePointDataModel;
    using DALTEDOR.Core;
    using DALTEDOR.Notification;
    using Repository;
    using Daltedor.TaskExecution.BL;
    using DALTEDOR.Notification.RazorAdapter;

    public class NotificationPolicyConfigurator
    {
        public NotificationPolicy GetNotificationPolicy()
        {
            NotificationPolicy policy = new NotificationPolicy();

            // If someone other than the author edited the item, the author is notified along with
            // every assignee except the editor; e.g. author 5, editor 7 and assignees 7 and 9 give
            // recipients 5 and 9. If the author edited it, the assignees collection itself is
            // returned, which is null when nobody is assigned.
            Func<TasksExecutionTaskExecutionListEntity, SPFieldUserValueCollection> getNotificationRecipients = e =>
            {
                SPFieldUserValueCollection recipients;
                if (e.Editor.LookupId != e.Author.LookupId)
                {
                    recipients = new SPFieldUserValueCollection { e.Author };
                    if (e.AssignedTo != null)
                    {
                        recipients.AddRange(e.AssignedTo.Where(a => a.LookupId != e.Editor.LookupId));
                    }
                }
                else
                {
                    recipients = e.AssignedTo;
                }
                return recipients;
            };

            policy.Rule<TasksExecutionTaskExecutionListEntity>()
                .WhenEvent("StatusChanged")
                .SendTo(getNotificationRecipients, true)
                .Notification(e => $"Исполнение поручений. Изменился статус задачи «{e.Title}»",
                    "TaskNotificationTemplate.cshtml");

            policy.Rule<TasksExecutionTaskExecutionListEntity>()
                .WhenEvent("AssignedToChanged")
                .SendTo(getNotificationRecipients, true)
                .Notification(e => $"Исполнение поручений. Вам назначена задача «{e.Title}»",
                    "TaskNotificationTemplate.cshtml");

            // On creation, mail goes to the assignees only when the first assignee is not the
            // author, so a task whose first assignee is its own author sends nothing.
            policy.Rule<TasksExecutionTaskExecutionListEntity>()
                .WhenEvent(SPEventReceiverType.ItemAdded)
                .When(e => e.AssignedTo != null && e.AssignedTo.First().LookupId != e.Author.LookupId)
                .SendTo(e => e.AssignedTo, true)
                .Notification(e => $"Исполнение поручений. Вам назначена задача «{e.Title}»",
                    "TaskNotificationTemplate.cshtml");


            // The subject is fixed rather than built from an item, and the single recipient is
            // read from the event context's SendToUser.
            policy.Rule<TasksExecutionTaskExecutionListEntity>()
                .WhenEvent("TaskExpires")
                .SendTo(c => (c as TaskExecutionNotificationContext).SendToUser, true)
                .Notification("Исполнение поручений. Истекает срок завершения задач",
                    "TaskFailureStatisticsTemplate.cshtml");

            policy.Rule<TasksExecutionTaskExecutionListEntity>()
                .WhenEvent("TaskFailed")
                .SendTo(c => (c as TaskExecutionNotificationContext).SendToUser, true)
                .Notification("Исполнение поручений. Имеются просроченные задачи",
                    "TaskFailureStatisticsTemplate.cshtml");

            return policy;
        }

                readonly CustomizedComparer<SPUser> SPUserByIDComparer = new CustomizedComparer<SPUser>((u1, u2) => u1.ID == u2.ID, u => u.ID);
    }
}
