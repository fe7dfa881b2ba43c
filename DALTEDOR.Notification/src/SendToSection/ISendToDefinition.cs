/*
 * Contract that addressee definitions implement: list recipients for a context, plus the Async
 * flag and the group-addressing test.
 */
using Microsoft.SharePoint;
using System.Collections.Generic;

namespace DALTEDOR.Notification.SendToSection
{
    public interface ISendToDefinition
    {
        IEnumerable<NotificationSendTo> GetAddressee(NotificationContext context);

        bool Async { get; set; }

        bool UseGroup(NotificationContext context);
    }
}
