/*
 * Extends the notification context with what JobNotify fills in: the two task arrays for the
 * digest and the recipient user.
 */
using Microsoft.SharePoint;
using DALTEDOR.Notification;
using Daltedor.TaskExecution.Repository;

namespace Daltedor.TaskExecution.BL
{
    public class TaskExecutionNotificationContext : NotificationContext
    {
        public TasksExecutionTaskExecutionListEntity[] ExpiresTasks { get; set; }
        public TasksExecutionTaskExecutionListEntity[] FailuredTasks { get; set; }
        public SPUser SendToUser { get; set; }
    }
}
