/*
 * Sends notifications by matching a policy's records against a context and, for each matching
 * record, passing every addressee and message pair to the abstract AddresseeNotify that subclasses
 * implement. The single-attachment overload only turns its argument into an array and forwards to
 * the array overload. Unity injects the dependencies as properties, so they are null until the
 * container builds the instance.
 */
using Microsoft.Practices.Unity;
using DALTEDOR.Logging;
using DALTEDOR.Notification.SendToSection;
using DALTEDOR.SharePoint.Interoperation;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.Notification
{
	public abstract class BaseNotifier
	{
		[Dependency]
		public PrincipalService PrincipalService { get; set; }

		[Dependency]
        public NotificationTextGenerator NotificationTextGenerator { get; set; }

		[Dependency]
		public ILog Log { get; set; } 

		/// <summary>
		/// A null attachment becomes an empty array rather than null, so subclasses only need a
		/// length check.
		/// </summary>
		public virtual void Notify(NotificationPolicy notificationPolicy, NotificationContext notificationContext, AttachmentInfo attachmentInfo = null)
		{
			var attachmentsInfo = new AttachmentInfo[] {};
			if (attachmentInfo != null)
			{
				attachmentsInfo = new[] { attachmentInfo };
			}
			Notify(notificationPolicy, notificationContext, attachmentsInfo);
		}

		public virtual void Notify(NotificationPolicy notificationPolicy, NotificationContext notificationContext, AttachmentInfo[] attachmentsInfo)
		{
			// Records are filtered lazily, so each record's conditions run when the loop reaches
			// it.
			foreach(var rule in notificationPolicy.GetRecords(notificationContext))
			{
				var addresseeCollection = rule.GetAddressees(notificationContext);
				var notificationCollection = rule.GetNotifications(notificationContext);
				// Each addressee gets each message of the rule: 2 addressees and 3 messages give 6
				// AddresseeNotify calls. The message sequence is lazy and is enumerated again for
				// each addressee, so its definitions run again each time.
				foreach(var addressee in addresseeCollection)
					foreach(var notification in notificationCollection)
						AddresseeNotify(addressee, notification, notificationContext, attachmentsInfo);
			}
		}

		protected abstract void AddresseeNotify(NotificationSendTo addressee, NotificationMessage notification,
		                                        NotificationContext context, AttachmentInfo[] attachmentsInfo);
	}
}
