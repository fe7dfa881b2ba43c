/*
 * Addressee definition that turns the plain email strings returned by AddresseeCustomFunc for a
 * context into NotificationSendTo entries with no SharePoint principal, all sharing this
 * definition's Async flag.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.Notification.SendToSection
{
    internal class NotificationContextSendToEmail : BaseSendToDefinition, ISendToDefinition
    {
        public Func<NotificationContext, IEnumerable<string>> AddresseeCustomFunc { get; set; }

        public IEnumerable<NotificationSendTo> GetAddressee(NotificationContext context)
        {
            var emails = AddresseeCustomFunc(context);
            foreach (var email in emails)
                yield return new NotificationSendTo(email, this.Async);            
        }

    }
}
