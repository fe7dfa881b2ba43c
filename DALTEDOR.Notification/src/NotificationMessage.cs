/*
 * Holds an immutable pair: a subject and the template file name that the text generator later
 * reads from the template library.
 */
namespace DALTEDOR.Notification
{
    public class NotificationMessage
    {
        public string Subject { get; private set; }

        public string TemplateFileName { get; private set; }

        public NotificationMessage(string subject, string templateFileName)
        {
            Subject = subject;
            TemplateFileName = templateFileName;
        }
    }

}
