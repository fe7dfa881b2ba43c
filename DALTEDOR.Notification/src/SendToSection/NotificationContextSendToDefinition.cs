/*
 * Addressee definition whose users, and optionally groups, come from caller-supplied functions of
 * the context; each becomes a NotificationSendTo carrying this definition's Async flag.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.Notification.SendToSection
{  
    public class NotificationContextSendToDefinition: BaseSendToDefinition, ISendToDefinition
    {
        public Func<NotificationContext, IEnumerable<SPUser>> AddresseeCustomFunc { get; set; }

        public Func<NotificationContext, IEnumerable<SPGroup>> AddresseeCustomGroupFunc { get; set; }

        public IEnumerable<NotificationSendTo> GetAddressee(NotificationContext context)
        {
            var users = AddresseeCustomFunc(context);
            foreach (var user in users)
                yield return new NotificationSendTo(user, Async);


            // The group function is called only when UseGroup is true, so it may stay unset
            // otherwise; users are yielded first, and nothing runs until the result is enumerated.
            if (UseGroup(context))
            {
                var groups = AddresseeCustomGroupFunc(context);
                foreach (var group in groups)
                {
                    yield return new NotificationSendTo(group, Async);
                }
            }
        }
    }
}
