/*
 * Addressee definition for plain email addresses: a fixed SimpleEmail, a per-context one from
 * GetSimpleEmailFunc, or both.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.Notification.SendToSection
{
    public class SimpleSendToDefinition : BaseSendToDefinition, ISendToDefinition
    {
        public string SimpleEmail { get; set; }

        public Func<NotificationContext, string> GetSimpleEmailFunc { get; set; }

        public IEnumerable<NotificationSendTo> GetAddressee(NotificationContext context)
        {
            if(!string.IsNullOrEmpty(SimpleEmail))
                yield return new NotificationSendTo(SimpleEmail, this.Async);
            // Both sources may yield, giving up to two entries; the function result is passed on
            // as returned.
            if (GetSimpleEmailFunc != null)
                yield return new NotificationSendTo(GetSimpleEmailFunc(context), this.Async);
        }
    }
}
