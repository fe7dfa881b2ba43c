/*
 * Holds an ordered list of notification records and answers which of them match a context. Rule
 * creates a typed record, registers it and returns it for fluent setup, while subclasses can add
 * prebuilt records through Records. Each query runs the records' conditions against the context
 * again, lazily, as its result is enumerated.
 */
using DALTEDOR.Notification.SendToSection;
using DALTEDOR.Repository.Entities;
using System.Collections.Generic;
using System.Linq;

namespace DALTEDOR.Notification
{
	public class NotificationPolicy
	{
		private readonly List<INotificationRecord> notificationRecords = new List<INotificationRecord>();

		public bool AnyRuleEffects(NotificationContext context)
		{
			return notificationRecords.Any(r => r.CheckConditions(context));
		}

		public IEnumerable<NotificationSendTo> GetAddressees(NotificationContext context)
		{
			// Addressees of all matching records in record order; duplicates across records are
			// kept.
			var addresseeCollection = notificationRecords
				.Where(r => r.CheckConditions(context))
				.SelectMany(r => r.GetAddressees(context));
			foreach(var addressee in addresseeCollection)
				yield return addressee;
		}

		public IEnumerable<NotificationMessage> GetNotifications(NotificationContext context)
		{
			var notificationCollection = notificationRecords
				.Where(r => r.CheckConditions(context))
				.SelectMany(r => r.GetNotifications(context));

			foreach(var notification in notificationCollection)
				yield return notification;
		}

		public IEnumerable<INotificationRecord> GetRecords(NotificationContext context)
		{
			foreach(var notificationRecord in notificationRecords)
				if(notificationRecord.CheckConditions(context))
					yield return notificationRecord;
		}

		public NotificationRecord<T> Rule<T>() where T : BaseEntity
		{
			// The record is registered before it is configured, so calls made later on the
			// returned record still take effect.
			var newRecord = new NotificationRecord<T>();
			Records(newRecord);
			return newRecord;
		}

		/// <summary>
		/// Records are appended in argument order, which is the order GetRecords later yields them.
		/// </summary>
		protected void Records(params INotificationRecord[] newRecords)
		{
			notificationRecords.AddRange(newRecords);
		}
	}
}
