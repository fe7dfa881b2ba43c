/*
 * Guards and notifies on changes to support request list items. Each of the add, update and delete
 * handlers first runs CheckRights. Only when that passes does it build a NotificationContext from
 * the event properties, the repository factory and PrincipalService, send email through
 * EmailNotifier under NotificationPolicy, and then call the base handler. When the check fails,
 * CheckRights has already marked the event cancelled with an error, so no email is sent and the
 * base handler is skipped.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.Logging;
using DALTEDOR.Notification;
using DALTEDOR.OrderToSupport.Initialization;
using DALTEDOR.OrderToSupport.Repository;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.OrderToSupport.OrderToSupportReceiver
{
    [UnityContainer("DALTEDOR.OrderToSupport.UnityContainer")]
    public class OrderToSupportReceiver : OrderToSupportUnityEventReceiver
    {
        /// <summary>
        /// Resolved by a named registration, so the container must register NotificationPolicy
        /// under exactly this name.
        /// </summary>
        [Dependency("DALTEDOR.OrderToSupport.NotificationPolicy")]
        public NotificationPolicy NotificationPolicy { get; set; }

        [Dependency]
        public EmailNotifier EmailNotifier { get; set; }

        [Dependency]
        public SupportDataModelRepositoryFactory RepositoryFactory { get; set; }

        [Dependency]
        public ILog Log { get; set; }

        public override void ItemUpdating(SPItemEventProperties properties)
        {
            Log.Info("OrdersToSupportReceiver.ItemUpdating()");
            
            // The email and the base call come after the rights check, so a rejected change sends
            // no notification.
            if (CheckRights(properties))
            {
                NotificationContext notificationContext = NotificationContext.Create(properties, RepositoryFactory, PrincipalService);
                EmailNotifier.Notify(NotificationPolicy, notificationContext);
                base.ItemUpdating(properties);
            }
        }

        public override void ItemDeleting(SPItemEventProperties properties)
        {
            Log.Info("OrdersToSupportReceiver.ItemDeleting()");
            
            if (CheckRights(properties))
            {
                NotificationContext notificationContext = NotificationContext.Create(properties, RepositoryFactory, PrincipalService);
                EmailNotifier.Notify(NotificationPolicy, notificationContext);
                base.ItemDeleting(properties);
            }
        }

        public override void ItemAdded(SPItemEventProperties properties)
        {
            Log.Info("OrdersToSupportReceiver.ItemAdded()");

            if (CheckRights(properties))
            {
                NotificationContext notificationContext = NotificationContext.Create(properties, RepositoryFactory, PrincipalService);
                EmailNotifier.Notify(NotificationPolicy, notificationContext);
                base.ItemAdded(properties);
            }
        }

        /// <summary>
        /// Allows the action for members of the fixed-name site group, or for the item's author
        /// when the request Status is the same before and after the event. For example, an author
        /// editing only other fields passes, while an author changing Status is refused.
        /// </summary>
        private bool CheckRights(SPItemEventProperties properties)
        {
            string displayName = properties.UserLoginName;

            SPGroup supportStaffGroup = properties.Web.SiteGroups.GetByName("Служба поддержки - сотрудники");

            //created by
            string creator = (new SPFieldUserValue(properties.Web, (string)properties.ListItem["Author"])).User.LoginName;

            if (supportStaffGroup.ContainsCurrentUser)
            {
                return true;
            }

            if (creator == displayName)
            {
                // The before state is read from the stored list item and the after state from the
                // event properties, so comparing their Status detects a status change made by this
                // event.
                var requestBeforeUpdate = RepositoryFactory.GetRepository(properties.List).Create(properties.Web, properties.ListItem) as SupportSupport_RequestsEntity;
                var requestAfterUpdate = RepositoryFactory.GetRepository(properties.List).Create(properties.Web, properties) as SupportSupport_RequestsEntity;

                if (requestBeforeUpdate.Status == requestAfterUpdate.Status)
                {
                    requestAfterUpdate.Editor = requestBeforeUpdate.Editor;
                    return true;
                }
            }

            // Sets the message shown to the user; CancelWithError below asks SharePoint to cancel
            // the event and display it.
            properties.ErrorMessage = string.Format("Доступ запрещен. У вас нет разрешений на выполнение этого действия или на доступ к этому ресурсу.");
            properties.Status = SPEventReceiverStatus.CancelWithError;
            return false;
        }
    }
}
