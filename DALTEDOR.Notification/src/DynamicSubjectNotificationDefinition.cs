/*
 * Builds a notification message with a subject computed from the current entity and a fixed
 * template file name.
 */
using DALTEDOR.Repository.Entities;
using System;

namespace DALTEDOR.Notification
{
	public class DynamicSubjectNotificationDefinition<T> : INotificationDefinition where T : BaseEntity
	{
		public Func<T, string> SubjectFunc { get; set; }

		public string TemplateFileName { get; set; }

		public NotificationMessage GetNotification(NotificationContext entityContext)
		{
			// An unset SubjectFunc or a current entity that is not a T makes this throw.
			return new NotificationMessage(SubjectFunc((T)entityContext.CurrentEntity), TemplateFileName);
		}
	}
}
