/*
 * Contract for producing one notification message from a notification context.
 */
namespace DALTEDOR.Notification
{
    public interface INotificationDefinition
    {
        NotificationMessage GetNotification(NotificationContext entityContext);
    }
}
