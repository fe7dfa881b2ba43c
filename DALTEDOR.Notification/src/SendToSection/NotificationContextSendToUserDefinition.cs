/*
 * Addressee definition producing one user and, when UseGroup is true, also one group, each picked
 * from the context by a caller-supplied function.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.Notification.SendToSection
{
    public class NotificationContextSendToUserDefinition : BaseSendToDefinition, ISendToDefinition
    {
        public Func<NotificationContext, SPUser> AddressCustomFunc { get; set; }

        public Func<NotificationContext, SPGroup> AddressCustomGroupFunc { get; set; }

        public IEnumerable<NotificationSendTo> GetAddressee(NotificationContext context)
        {
            var user = AddressCustomFunc(context);
            yield return new NotificationSendTo(user, this.Async);

            // The user entry is yielded even if the function returned null; the group function
            // runs only when UseGroup holds.
            if (UseGroup(context))
            {
                var group = AddressCustomGroupFunc(context);
                yield return new NotificationSendTo(group, this.Async);
            }
        }
    }
}
