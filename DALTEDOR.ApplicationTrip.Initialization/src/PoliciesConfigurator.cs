/*
 * Declares the application's access and notification rules as data. GetSecurityPolicy matches
 * three lists by exact title and grants role types to named groups. GetNotificationPolicy
 * registers four rules on trip entities; each picks recipients, a subject built from the entity ID
 * and a Razor template file. Both methods build a new policy object on each call and return it for
 * the caller to apply.
 */
using DALTEDOR.ApplicationTrip.Repository;
using Microsoft.SharePoint;
using DALTEDOR.Notification;
using DALTEDOR.Security;
using DALTEDOR.Security.SecurityConditions;

namespace DALTEDOR.ApplicationTrip.Initialization
{
    /// <summary>
    /// Конфигуратор политик безопасности и доступа
    /// </summary>
    class PoliciesConfigurator
    {
        /// <summary>
        /// Создает политику безопасности приложения
        /// </summary>
        /// <returns>Настроенная политика безопасности приложения</returns>
        public SecurityPolicy GetSecurityPolicy()
        {
            var policy = new SecurityPolicy();

            // The first two lists give all users read access and give edit rights only to the
            // responsible group.
            policy
                .Condition(new ListCondition(list => list.Title == "Виды транспорта"))
                    .Permission("Все пользователи", SPRoleType.Reader)
                    .Permission("Ответственные за оформление командировок", SPRoleType.Editor)
                ;

            policy
                .Condition(new ListCondition(list => list.Title == "Цели командировки"))
                    .Permission("Все пользователи", SPRoleType.Reader)
                    .Permission("Ответственные за оформление командировок", SPRoleType.Editor)
                ;

            // On the third list every user may edit, and the administrators group gets the
            // Administrator role type.
            policy
                .Condition(new ListCondition(list => list.Title == "Заявки на командировки"))
                    .Permission("Все пользователи", SPRoleType.Editor)
                    .Permission("Администраторы", SPRoleType.Administrator)
                ;

            return policy;
        }

        /// <summary>
        /// Создает политику уведомлений
        /// </summary>
        /// <returns>Настроенная политика уведомлений</returns>
        public NotificationPolicy GetNotificationPolicy()
        {
            var policy = new NotificationPolicy();

            // Fires on the initial status and goes to the responsible group; unlike the three
            // rules below, it has no WhenPrevious condition.
            policy
                .Rule<ApplicationTripApplication_TripsEntity>()
                .When(e => e.Status == "Создана")
                .SendTo("Ответственные за оформление командировок", true)
                .Notification(e => $"Заявка на командировку №{e.ID} ожидает рассмотрения: ", "NewTripTemplate.cshtml");

            // Each of these rules requires the current status to equal one value and the
            // WhenPrevious predicate to see a different status. The author is therefore addressed
            // when the status moves into that value from another one.
            policy
                .Rule<ApplicationTripApplication_TripsEntity>()
                .When(e => e.Status == "На рассмотрении")
                .WhenPrevious(e => e.Status != "На рассмотрении")
                .SendTo((ApplicationTripApplication_TripsEntity e) => e.Author, false)
                .Notification(e => $"Ответственные за оформление командировок рассматривают вашу заявку на командировку №{e.ID}", "UpdateTripTemplate.cshtml");

            policy
                .Rule<ApplicationTripApplication_TripsEntity>()
                .When(e => e.Status == "Отклонена")
                .WhenPrevious(e => e.Status != "Отклонена")
                .SendTo((ApplicationTripApplication_TripsEntity e) => e.Author, false)
                .Notification(e => $"Заявка на командировку №{e.ID} отклонена: ", "UpdateTripTemplate.cshtml");

            policy
                .Rule<ApplicationTripApplication_TripsEntity>()
                .When(e => e.Status == "Одобрена")
                .WhenPrevious(e => e.Status != "Одобрена")
                .SendTo((ApplicationTripApplication_TripsEntity e) => e.Author, false)
                .Notification(e => $"Заявка на командировку №{e.ID} одобрена: ", "UpdateTripTemplate.cshtml");

            return policy;
        }
    }
}
