/*
 * Builds the security and notification policies for the support request module. The security
 * policy grants permissions by group name and role type on two lists, matched by title. The
 * notification policy chooses recipients by a support request's Status. Each notification has a
 * subject built from the request ID and the name of a Razor template.
 */
using Microsoft.SharePoint;
using DALTEDOR.Notification;
using DALTEDOR.OrderToSupport.Repository;
using DALTEDOR.Security;
using DALTEDOR.Security.SecurityConditions;

namespace DALTEDOR.OrderToSupport.Initialization
{
	class PoliciesConfigurator
	{
		public SecurityPolicy GetSecurityPolicy()
		{
			SecurityPolicy policy = new SecurityPolicy();

			// Lists are matched by display title, so a list whose title differs from this string
			// is not covered by the condition.
			policy.Condition(new ListCondition((list) => list.Title == "Приоритет"))
			.Permission("Все пользователи", SPRoleType.Reader)
			.Permission("Служба поддержки - сотрудники", SPRoleType.Editor)
			.Permission("Администраторы", SPRoleType.Administrator);

			// Every user can edit requests, while on the priority list they can only read.
			policy.Condition(new ListCondition((list) => list.Title == "Заявки на поддержку"))
			.Permission("Все пользователи", SPRoleType.Editor)
			.Permission("Администраторы", SPRoleType.Administrator);

			return policy;
		}
		public NotificationPolicy GetNotificationPolicy()
		{
			NotificationPolicy policy = new NotificationPolicy();

			// New requests go to the support staff group. Unlike the rules below, this one has no
			// WhenPrevious condition.
			policy.Rule<SupportSupport_RequestsEntity>()
			  .When((e) => e.Status == "Создана")
			  .SendTo("Служба поддержки - сотрудники")
			  .Notification((e) => $"Заявка в службу поддержки №{e.ID} ожидает рассмотрения: ", "NewOrderTemplate.cshtml");

			// The WhenPrevious check requires that the earlier status was not "В работе", so the
			// author hears about entering this status rather than about later edits while it stays
			// there.
			policy.Rule<SupportSupport_RequestsEntity>()
			  .When((e) => e.Status == "В работе")
			  .WhenPrevious((e) => e.Status != "В работе")
			  .SendTo((SupportSupport_RequestsEntity e) => e.Author)
			  .Notification((e) => $"Сотрудники службы поддержки рассматривают вашу заявку в службу поддержки №{e.ID}", "UpdateOrderTemplate.cshtml");

			policy.Rule<SupportSupport_RequestsEntity>()
			  .When((e) => e.Status == "Отклонена")
			  .WhenPrevious((e) => e.Status != "Отклонена")
			  .SendTo((SupportSupport_RequestsEntity e) => e.Author)
			  .Notification((e) => $"Заявка в службу поддержки №{e.ID} отклонена: ", "UpdateOrderTemplate.cshtml");



			// Same pattern as the two rules above: notify the author on the change into
			// "Исполнена", using the update template.
			policy.Rule<SupportSupport_RequestsEntity>()
			  .When((e) => e.Status == "Исполнена")
			  .WhenPrevious((e) => e.Status != "Исполнена")
			  .SendTo((SupportSupport_RequestsEntity e) => e.Author)
			  .Notification((e) => $"Заявка в службу поддержки №{e.ID} исполнена: ", "UpdateOrderTemplate.cshtml");

			return policy;
		}
	}
}
