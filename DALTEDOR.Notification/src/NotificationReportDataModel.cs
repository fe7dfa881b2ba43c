/*
 * Serves as the model handed to the template engine for one addressee: the recipient, the whole
 * notification context and the subject, plus computed links to the entity's display and edit
 * forms. The links need Context.Site and a list item on the current entity or, failing that, on
 * the previous one.
 */
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.Notification
{
    public class NotificationReportDataModel
    {
        /// <summary>
        /// Адресат
        /// </summary>
        public SPPrincipal To { get; private set; }

        /// <summary>
        /// Контекст оповещения
        /// </summary>
        public NotificationContext Context { get; private set; }

        /// <summary>
        /// Заголовок оповещения
        /// </summary>
        public string Subject { get; private set; }

        public NotificationReportDataModel(SPPrincipal to, NotificationContext context, string subject)
        {
            To = to;
            Context = context;
            Subject = subject;
        }

        /// <summary>
        ///     Адрес просмотра сущности
        /// </summary>
        public string EntityDisplayFormUrl
        {
            get
            {
                // Takes the form from the current entity's list when it has a list item, otherwise
                // from the previous entity's list. For entity 12 the result is the absolute form
                // URL followed by "?ID=12".
                var entityListDispFormUrl = Context.CurrentEntity.ListItem != null
                    ? Context.CurrentEntity.ListItem.ParentList.Forms[PAGETYPE.PAGE_DISPLAYFORM].ServerRelativeUrl
                    : Context.PreviousEntity.ListItem.ParentList.Forms[PAGETYPE.PAGE_DISPLAYFORM].ServerRelativeUrl;
                var shortEntityDispFormUrl = Context.Site.MakeFullUrl(entityListDispFormUrl);
                // The ID always comes from CurrentEntity, even when the form came from the
                // previous entity's list.
                return shortEntityDispFormUrl + "?ID=" + Context.CurrentEntity.ID;
            }
        }

        /// <summary>
        ///     Адрес редактирование сущности
        /// </summary>
        public string EntityEditFormUrl
        {
            get
            {
                // Follows the same rule as the display form link, using the list's edit form.
                var entityListEditFormUrl = Context.CurrentEntity.ListItem != null
                    ? Context.CurrentEntity.ListItem.ParentList.Forms[PAGETYPE.PAGE_EDITFORM].ServerRelativeUrl
                    : Context.PreviousEntity.ListItem.ParentList.Forms[PAGETYPE.PAGE_EDITFORM].ServerRelativeUrl;
                var shortEntityEditFormUrl = Context.Site.MakeFullUrl(entityListEditFormUrl);
                return shortEntityEditFormUrl + "?ID=" + Context.CurrentEntity.ID;
            }
        }
    }
}
