/*
 * Contract for a notification rule: whether it applies to a context, who receives it, and which
 * messages it produces.
 */
using DALTEDOR.Notification.SendToSection;
using Microsoft.SharePoint;
using System.Collections.Generic;

namespace DALTEDOR.Notification
{
    public interface INotificationRecord
    {
        bool CheckConditions(NotificationContext entityContext);

        IEnumerable<NotificationSendTo> GetAddressees(NotificationContext entityContext);

        IEnumerable<NotificationMessage> GetNotifications(NotificationContext entityContext);
    }
}
