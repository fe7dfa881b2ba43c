/*
 * Builds a notification message with a fixed subject and a template file name computed from the
 * current entity.
 */
using DALTEDOR.Repository.Entities;
using System;

namespace DALTEDOR.Notification
{
	public class DynamicTemplateNotificationDefinition<T> : INotificationDefinition where T : BaseEntity
	{
		public string Subject { get; set; }

		public Func<T, string> TemplateFunc { get; set; }

		public NotificationMessage GetNotification(NotificationContext entityContext)
		{
			// The function's result is stored as TemplateFileName, so it must yield the name of a
			// file in the template library, not template text.
			return new NotificationMessage(Subject, TemplateFunc((T)entityContext.CurrentEntity));
		}
	}
}
