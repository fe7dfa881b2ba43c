/*
 * Delivers notifications as SharePoint task items. Notify gathers the policy's addressees once,
 * then for each notification message builds one task per addressee, with body text generated from
 * a template library, and stores them in a single batch on the context's SecurityWeb. The
 * single-addressee override builds and adds one task at a time.
 */
using DALTEDOR.Logging;
using DALTEDOR.Notification.TasksNotifier;
using DALTEDOR.Notification.SendToSection;
using DALTEDOR.SharePoint.Interoperation;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using System.Linq;

namespace DALTEDOR.Notification
{
    public class TaskNotifier : BaseNotifier
    {
        /// <summary>
        /// Supplied by Unity property injection; the named registration below supplies the template
        /// library name.
        /// </summary>
        [Dependency]
        public TasksRepository TasksRepository { get; set; }

        [Dependency("TaskNotifier.NotificationTemplatesLibraryInternalName")]
        public string NotificationTemplatesLibraryInternalName { get; set; }

        protected override void AddresseeNotify(
            NotificationSendTo addressee,
            NotificationMessage notification,
            NotificationContext context,
            AttachmentInfo[] attachmentsInfo)
        {
            var taskEntity = CreateTask(notification,context,addressee.ToPrincipal);
            TasksRepository.Add(taskEntity, context.SecurityWeb);
        }

        public override void Notify(
            NotificationPolicy notificationPolicy,
            NotificationContext notificationContext,
            AttachmentInfo attachmentInfo = null)
        {
            var sendTos = notificationPolicy.GetAddressees(notificationContext);
            var notifications = notificationPolicy.GetNotifications(notificationContext);
            // Addressees are materialised once so their lookups run a single time and the same
            // array serves every notification.
            var sendToArray = sendTos.ToArray();
            foreach (var notification in notifications)
            {
                AddresseeNotify(
                    sendToArray,
                    notification,
                    notificationContext);
            }
         }

        protected void AddresseeNotify(
            NotificationSendTo[] addressees,
            NotificationMessage notification,
            NotificationContext context)
        {
            // For three addressees and two notifications, Notify makes two AddBatch calls of three
            // tasks each.
            TaskEntity[] taskEntities = new TaskEntity[addressees.Length];
            for (int i = 0; i < addressees.Length; i++)
            {
                taskEntities[i] = CreateTask(notification, context, addressees[i].ToPrincipal);
            }
            TasksRepository.AddBatch(taskEntities, context.SecurityWeb);
        }

        private TaskEntity CreateTask(NotificationMessage notification, NotificationContext context, SPPrincipal principal)
        {
            // Logged before body generation, so a failing template still leaves a log entry naming
            // the principal.
            Log.Info("Оповещение адресата", new object[] { principal.Name }, "");

            var bodyText = NotificationTextGenerator.Generate(
                NotificationTemplatesLibraryInternalName,
                notification,
                principal,
                context);

            // AssignedTo needs an SPMember, so the addressee must be a user or group principal;
            // Status starts at a fixed literal.
            var taskEntity = new TaskEntity
            {
                Title = notification.Subject,
                Body = bodyText,
                AssignedTo = new SPFieldUserValue(context.SecurityWeb, ((SPMember)principal).ID, principal.Name),
                Status = "Не начата"
            };
            return taskEntity;
        }

    }
}
