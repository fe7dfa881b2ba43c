/*
 * Shared base for addressee definitions, holding the delivery Async flag and a predicate that
 * decides whether groups are addressed as a whole.
 */
using System;

namespace DALTEDOR.Notification.SendToSection
{
    public abstract class BaseSendToDefinition
    {
        public BaseSendToDefinition()
        {
            Async = false;
            UseGroupFunc = context => false;
        }

        public bool Async { get; set; }

        public Func<NotificationContext, bool> UseGroupFunc { get; set; }

        public bool UseGroup(NotificationContext context)
        {
            // A null UseGroupFunc is treated as false rather than throwing.
            return UseGroupFunc != null ? UseGroupFunc(context) : false;
        }

    }
}
