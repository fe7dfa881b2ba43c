/*
 * Builds a notification message whose subject and template file name are both computed from the
 * current entity.
 */
using DALTEDOR.Repository.Entities;
using System;

namespace DALTEDOR.Notification
{
	public class DynamicSubjectAndTemplateNotificationDefinition<T> : INotificationDefinition where T : BaseEntity
	{
		public Func<T, string> SubjectFunc { get; set; }

		public Func<T, string> TemplateFunc { get; set; }

		public NotificationMessage GetNotification(NotificationContext entityContext)
		{
			// On the notifier path the cast to T holds, because a record only matches when the
			// current entity is a T.
			return new NotificationMessage(SubjectFunc((T)entityContext.CurrentEntity), TemplateFunc((T)entityContext.CurrentEntity));
		}
	}
}
