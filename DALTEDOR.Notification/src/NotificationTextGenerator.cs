/*
 * Renders a notification body: reads the template file named by the message from the root folder
 * of a library in the context's web, wraps the addressee, context and subject in a report data
 * model, and lets the injected template engine fill the template. Parse failures are logged with
 * the subject and file name and rethrown unchanged.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.Logging;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;

namespace DALTEDOR.Notification
{
    public class NotificationTextGenerator
    {
        [Dependency]
        public LibraryService LibraryService { get; set; }

        [Dependency]
        public ILog Log { get; set; }

        [Dependency]
        public ITemplateEngine TemplateEngine { get; set; }

        public string Generate(string templateLibraryInternalName, NotificationMessage notificationMessage, SPPrincipal to, NotificationContext context)
        {
            // Reading happens before the try block, so an absent file or library fails without the
            // error log below.
            var templateContent = ReadTemplateFile(context.Web, templateLibraryInternalName, notificationMessage.TemplateFileName);
            var dataModel = new NotificationReportDataModel(to, context, notificationMessage.Subject);
            string result;
            try
            {
                result = TemplateEngine.Parse(templateContent, dataModel);
                Log.InfoFormat("Сформировано уведомление с текстом: {0}", "NotificationTextGenerator", result);
            }
            catch (Exception exception)
            {
                Log.Error("Ошибка при генерации текста оповещения из шаблона",
                          exception, new[] { notificationMessage.Subject, notificationMessage.TemplateFileName });
                // throw; keeps the original stack trace for callers.
                throw;
            }
            return result;
        }

        /// <summary>
        ///     Читает содержимое файла шаблона
        /// </summary>
        /// <param name="web">Веб-объект</param>
        /// <param name="templateLibraryInternalName">Внутреннее имя библиотеки шаблонов</param>
        /// <param name="templateFileName">Имя файла шаблона</param>
        /// <returns>Содержимое файла</returns>
        public virtual string ReadTemplateFile(SPWeb web, string templateLibraryInternalName, string templateFileName)
        {
            // Generate always reads through this virtual method, so a subclass can override where
            // template text comes from.
            var result = LibraryService.GetTextFileContentFromRootFolder(web, templateLibraryInternalName, templateFileName);
            return result;
        }
    }

}
