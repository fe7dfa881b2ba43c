using System.Collections.Generic;
using System.Security.Permissions;

using Microsoft.SharePoint;
using Microsoft.Practices.Unity;
using System.IO;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.Notification;
using DALTEDOR.ApplicationTrip.Initialization;
using DALTEDOR.ApplicationTrip.Repository;
using DALTEDOR.Logging;

namespace DALTEDOR.ApplicationTrip.ApplicationTripEventReceiver
{
    /// <summary>
	/// Обработчик событий элементов списка заявок на командировки.
	/// Проверяет права пользователя на правку заявок и рассылает уведомления
	/// </summary>
    [UnityContainer("DALTEDOR.ApplicationTrip.UnityContainer")]
    public class ApplicationTripEventReceiver : ApplicationTripUnityEventReceiver
    {
        #region Параметры

        /// <summary>
        /// Параметры рассылки писем
        /// </summary>
        [Dependency("DALTEDOR.ApplicationTrip.NotificationPolicy")]
        public NotificationPolicy NotificationPolicy { get; set; }

        /// <summary>
        /// Служба рассылки писем
        /// </summary>
        [Dependency]
        public EmailNotifier EmailNotifier { get; set; }

        /// <summary>
        /// Фабрика репозиториев
        /// </summary>
        [Dependency]
        public ApplicationTripDataModelRepositoryFactory RepositoryFactory { get; set; }

        /// <summary>
        /// Интерфейс логгирования
        /// </summary>
        [Dependency]
        public ILog Log { get; set; }

        #endregion

        /// <summary>
        /// Проверяет права пользователя и рассылает уведомления при изменении заявки
        /// </summary>
        /// <param name="properties"></param>
        public override void ItemUpdating(SPItemEventProperties properties)
        {
            if (Log != null)
                Log.Info("ApplicationTripEventReceiver.ItemUpdating()",
                    "");

            //Проверяем права пользователя на правку заявок
            if (CheckRights(properties))
            {

                NotificationContext context =
                    NotificationContext.Create(properties, RepositoryFactory, PrincipalService);

                EmailNotifier.Notify(NotificationPolicy, context, null, "");

                base.ItemUpdating(properties);
            }
        }

        /// <summary>
        /// Обработчик удаления заявки
        /// </summary>
        /// <param name="properties"></param>
        public override void ItemDeleting(SPItemEventProperties properties)
        {
            base.ItemDeleting(properties);
        }

        /// <summary>
        /// Проверяет права пользователя и рассылает уведомления при добавлении заявки
        /// </summary>
        /// <param name="properties"></param>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            if (Log != null)
                Log.Info("ApplicationTripEventReceiver.ItemAdded()",
                    "");

            //Проверяем права пользователя на правку заявок
            if (CheckRights(properties))
            {

                NotificationContext context =
                    NotificationContext.Create(properties, RepositoryFactory, PrincipalService);

                EmailNotifier.Notify(NotificationPolicy, context, null, "");

                base.ItemAdded(properties);
            }
        }

        /// <summary>
        /// Проверяет права пользователя на правку заявки
        /// </summary>
        private bool CheckRights(SPItemEventProperties properties)
        {
            //Проверка входных данных
            if (properties == null)
                return false;
            if (properties.UserLoginName == null)
                return false;
            if (properties.Web == null)
                return false;
            if (properties.ListItem == null)
                return false;
            if (properties.ListItem["Author"] == null)
                return false;
            //Логин пользователя
            string login = properties.UserLoginName;

            //Группа пользователей ответственных за оформление заявок
            SPGroup responsibleGroup = properties.Web.SiteGroups.GetByName("Ответственные за оформление командировок");
            if (responsibleGroup == null)
                return false;
            SPFieldUserValue author = new SPFieldUserValue(properties.Web, (string)properties.ListItem["Author"]);

            //Логин автора заявки
            string authorLogin = author.User.LoginName;
           
            //Если пользователь принадлежит к группе ответственных за оформление заявок то - разрешено
            if (responsibleGroup.ContainsCurrentUser)
                return true;
            
                //Если текущий пользователь - автор и статус заявки не изменяется - разрешено
            else if (authorLogin == login)
            {
                var oldEntity = RepositoryFactory.GetRepository(properties.List)
                    .Create(properties.Web, properties.ListItem) as ApplicationTripApplication_TripsEntity;
                var newEntity = RepositoryFactory.GetRepository(properties.List)
                    .Create(properties.Web, properties) as ApplicationTripApplication_TripsEntity;
                if (oldEntity.Status == newEntity.Status)
                {
                    newEntity.Editor = oldEntity.Editor;
                    return true;
                }
            }
                //Во всех остальных случаях - запрещено
            
            properties.ErrorMessage = string
                .Format("Доступ запрещен. У вас нет разрешений на выполнение этого действия или на доступ к этому ресурсу.");
            properties.Status = SPEventReceiverStatus.CancelWithError;
            return false;
        }
    }
}
