/*
 * Builds the solution's SharePoint permission policy as a series of rules. Each rule is one or
 * more chained web, list or item conditions, followed by grants of built-in role types to groups.
 * Fixed group names are granted directly. Department sites also get a per-site group whose name is
 * worked out from the web title when the rule is applied. GetSecurityPolicy creates a new policy
 * on every call, and the two web conditions are fields that several rules reuse.
 */
namespace DALTEDOR.Typical.Initialization
{
    using System;
    using Microsoft.SharePoint;
    using DALTEDOR.Security;
    using DALTEDOR.Security.SecurityConditions;

    public class SecurityPolicyConfiguration
    {
        /// <summary>
        /// The literal is on the left, so a web without the DALTEDOR.SiteType property (a null
        /// value) fails the test instead of throwing.
        /// </summary>
        public readonly WebCondition DepartmentWebCondition = 
            new WebCondition((web) => ("DepartmentSite").Equals(web.Properties["DALTEDOR.SiteType"]));

        /// <summary>
        /// Matches only when both the title and the URL name equal these values.
        /// </summary>
        public readonly WebCondition DocumentStoreWebCondition =
            new WebCondition((web) => web.Title == "Документы" && web.Name == "documentsstore");

        /// <summary>
        /// For a web titled Sales this gives "Sales - сотрудники".
        /// </summary>
        private String GetDeprmentGroupPrincipalName(String webTitle)
        {
            return String.Format("{0} - сотрудники", webTitle);
        }

        public SecurityPolicy GetSecurityPolicy()
        {
            SecurityPolicy securityPolicy = new SecurityPolicy();

            // Root web rule: the four fixed groups, ranging from Administrator down to Reader.
            securityPolicy.Condition(new WebCondition((web) => web.IsRootWeb))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .Permission("Редакторы", SPRoleType.Contributor)
                .Permission("Все пользователи", SPRoleType.Reader);

            // Department sites add their own group as Contributor; its name is computed from
            // context.Web.Title each time the rule is evaluated, not when the policy is built.
            securityPolicy.Condition(DepartmentWebCondition)
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .DynamicPermission((context) => GetDeprmentGroupPrincipalName(context.Web.Title), SPRoleType.Contributor)
                .Permission("Все пользователи", SPRoleType.Reader);

            // These department lists repeat the site grants but leave out the Все пользователи
            // reader grant, so only the listed groups appear in the rule.
            securityPolicy.Condition(DepartmentWebCondition).Condition(new ListCondition((list) => list.Title == "Внутренние документы"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .DynamicPermission((context) => GetDeprmentGroupPrincipalName(context.Web.Title), SPRoleType.Contributor);

            securityPolicy.Condition(DepartmentWebCondition).Condition(new ListCondition((list) => list.Title == "Календарь подразделения"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .DynamicPermission((context) => GetDeprmentGroupPrincipalName(context.Web.Title), SPRoleType.Contributor);

            // The quick access list keeps everyone as reader but has no department group grant at
            // list level.
            securityPolicy.Condition(DepartmentWebCondition).Condition(new ListCondition((list) => list.Title == "Панель быстрого доступа"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .Permission("Все пользователи", SPRoleType.Reader);

            // The item condition accepts every item, so each item in that list matches a rule
            // where the department group is reader and Все пользователи is not listed.
            securityPolicy.Condition(DepartmentWebCondition).Condition(new ListCondition((list) => list.Title == "Панель быстрого доступа")).Condition(new ListItemCondition((item) => true))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .DynamicPermission((context) => GetDeprmentGroupPrincipalName(context.Web.Title), SPRoleType.Reader);

            // These lists carry only a list title test, with no web condition, and give Редакторы
            // Contributor rights on top of the common grants.
            securityPolicy.Condition(new ListCondition((list) => list.Title == "Наша жизнь"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .Permission("Все пользователи", SPRoleType.Reader)
                .Permission("Редакторы", SPRoleType.Contributor);

            securityPolicy.Condition(new ListCondition((list) => list.Title == "Рекомендуем"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .Permission("Все пользователи", SPRoleType.Reader)
                .Permission("Редакторы", SPRoleType.Contributor);

            securityPolicy.Condition(new ListCondition((list) => list.Title == "Профессиональное развитие"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .Permission("Все пользователи", SPRoleType.Reader)
                .Permission("Редакторы", SPRoleType.Contributor);

            securityPolicy.Condition(new ListCondition((list) => list.Title == "Приказы и распоряжения"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .Permission("Все пользователи", SPRoleType.Reader)
                .Permission("Редакторы", SPRoleType.Contributor);

            securityPolicy.Condition(new ListCondition((list) => list.Title == "Новости компании"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .Permission("Все пользователи", SPRoleType.Reader)
                .Permission("Редакторы", SPRoleType.Contributor);

            // Needs both the document store web and the list title to match.
            securityPolicy.Condition(DocumentStoreWebCondition).Condition(new ListCondition((list) => list.Title == "Хранилище документов"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .Permission("Администраторы контента", SPRoleType.Editor)
                .Permission("Все пользователи", SPRoleType.Reader);

            // The policy is not cached here; EnsureConfigured keeps the single instance it
            // registers.
            return securityPolicy;
        }
    }
}
