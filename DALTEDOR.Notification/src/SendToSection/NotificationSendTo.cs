/*
 * One resolved recipient: a SharePoint user, a group, or a bare email address, with its Async
 * delivery flag.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.Notification.SendToSection
{
    public class NotificationSendTo
    {
        public string SimpleEmail { get; set; }

        public SPUser To { get; private set; }

        public SPGroup ToGroup { get; private set; }

        /// <summary>
        /// Prefers the user; for an email-only entry both are null, so this is null.
        /// </summary>
        public SPPrincipal ToPrincipal { get { return To ?? (SPPrincipal)ToGroup; } }

        public bool Async { get; private set; }

        public NotificationSendTo(SPPrincipal to, bool async)
        {
            // A principal that is neither SPUser nor SPGroup leaves both properties null.
            ToGroup = to as SPGroup;
            To = to as SPUser;
            Async = async;
        }

        public NotificationSendTo(string simpleEmail, bool async)
        {
            this.SimpleEmail = simpleEmail;
            this.Async = async;
        }
        
        public string Email
        {
            get
            {
                // A user without an email falls back to SimpleEmail, which is null unless set
                // after construction.
                return (this.To != null && !string.IsNullOrEmpty(To.Email))
                     ? this.To.Email :this.SimpleEmail;
            }
        }
        
    }
}
