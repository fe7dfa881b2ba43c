/*
 * Builds the notification policy for the agreement process as five rules. Three rules apply to
 * task entities and are chosen by their Status field. One rule applies to stage entities and one
 * to process entities, and each of these fires on a named event. Every rule sets a recipient, a
 * subject formatted from the entity's ID or Title, and a Razor template file name.
 */
using Microsoft.SharePoint;
using DALTEDOR.Agreement.Repository;
using DALTEDOR.Notification;

namespace DALTEDOR.Agreement.Initialization
{
    public class PolicyConfigurator
    {
        public NotificationPolicy GetNotificationPolicy()
        {
            var notificationPolicy = new NotificationPolicy();

            // A task that has not been started is sent to its assignee.
            notificationPolicy
                .Rule<AgreementTaskAgreementEntity>()
                .When(e => e.Status == "Не начата")
                .SendTo(e => e.AssignedTo)
                .Notification(e => string.Format("Вам назначена новая задача по согласованию №{0}", e.ID), "NewAgreementTaskTemplate.cshtml");

            // This condition excludes exactly the statuses matched by the other two task rules, so
            // any task status matches exactly one of the three.
            notificationPolicy
                .Rule<AgreementTaskAgreementEntity>()
                .When(e => e.Status != "Завершена" && e.Status != "Не начата")
                .SendTo(context => context.CustomObjects["Initiator"] as SPUser)
                .Notification(e => string.Format("Задача по согласованию №{0} изменила статус на {1}", e.ID, e.Status), "UpdateAgreementTaskTemplate.cshtml");

            notificationPolicy
                .Rule<AgreementTaskAgreementEntity>()
                .When(e => e.Status == "Завершена")
                .SendTo(context => context.CustomObjects["Initiator"] as SPUser)
                .Notification(e => string.Format("Задача по согласованию №{0} завершена", e.ID), "CompleteAgreementTaskTemplate.cshtml");

            // Stage and process rules fire on the event name passed to WhenEvent, not on a field
            // of the entity.
            notificationPolicy
                .Rule<AgreementStagesAgreementEntity>()
                .WhenEvent("Началась стадия согласования")
                .SendTo(context => context.CustomObjects["Initiator"] as SPUser)
                .Notification(e => string.Format("Началась стадия согласования: {0}", e.Title), "StageChanged.cshtml");

            notificationPolicy
                .Rule<AgreementProcessAgreementEntity>()
                .WhenEvent("Завершен процесс согласования")
                .SendTo(context => context.CustomObjects["Initiator"] as SPUser)
                .Notification(e => string.Format("Завершен процесс согласования: {0}", e.Title), "ProcessCompleted.cshtml");

            return notificationPolicy;
        }
    }
}
