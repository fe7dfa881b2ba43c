/*
 * Returns a message with a fixed subject and template file name, the same for every context and
 * entity.
 */
namespace DALTEDOR.Notification
{
	public class SimpleNotificationDefinition : INotificationDefinition
	{
		public string Subject { get; set; }

		public string TemplateFileName { get; set; }

		public NotificationMessage GetNotification(NotificationContext entityContext)
		{
			return new NotificationMessage(Subject, TemplateFileName);
		}
	}
}
