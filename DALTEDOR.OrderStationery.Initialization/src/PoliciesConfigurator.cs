/*
 * Builds the SecurityPolicy that ties four lists, each matched by exact title, to role assignments
 * for the same four groups. StationeryUnityConfiguration registers the result in its Unity
 * container. The first two lists give all users read access and the stationery-responsible group
 * contributor rights. The last two let all users contribute and give that group administrator
 * rights.
 */
using DALTEDOR.Security;
using DALTEDOR.Security.SecurityConditions;
using Microsoft.SharePoint;
using Microsoft.Practices.Unity;
using DALTEDOR.OrderStationery.Repository;

namespace DALTEDOR.OrderStationery.Initialization
{
    public class PoliciesConfigurator
    {
        /// <summary>
        /// Shared by all four conditions, so the group name is written once and cannot differ
        /// between rules.
        /// </summary>
        public const string STATIONERY_RESPONSIBLE_GROUP_NAME = "Типовой портал. Ответственные за канцтовары";

        public StationeryDataModelRepositoryFactory StationeryDataModelRepositoryFactory
        {
            get
            {
                // Each read of the property constructs a new factory; no instance is cached or
                // shared between callers.
                return new StationeryDataModelRepositoryFactory();
            }
        }

        public SecurityPolicy GetSecurityPolicy()
        {
            SecurityPolicy result = new SecurityPolicy();

            // Each Condition call starts a rule, and the chained Permission calls attach
            // group-to-role pairs to it. The title test uses string ==, which is ordinal and
            // case-sensitive, so a renamed list no longer matches.
            result
                .Condition(new ListCondition(list => list.Title == "Каталог"))
                    .Permission("Администраторы", SPRoleType.Administrator)
                    .Permission("Администраторы контента", SPRoleType.Editor)
                    .Permission("Все пользователи", SPRoleType.Reader)
                    .Permission(STATIONERY_RESPONSIBLE_GROUP_NAME, SPRoleType.Contributor);

            result
                .Condition(new ListCondition(list => list.Title == "Категории"))
                    .Permission("Администраторы", SPRoleType.Administrator)
                    .Permission("Администраторы контента", SPRoleType.Editor)
                    .Permission("Все пользователи", SPRoleType.Reader)
                    .Permission(STATIONERY_RESPONSIBLE_GROUP_NAME, SPRoleType.Contributor);

            // Unlike the first two lists, all users get Contributor here, and the responsible
            // group is raised from Contributor to Administrator.
            result
                .Condition(new ListCondition(list => list.Title == "Заказы"))
                    .Permission("Администраторы", SPRoleType.Administrator)
                    .Permission("Администраторы контента", SPRoleType.Editor)
                    .Permission("Все пользователи", SPRoleType.Contributor)
                    .Permission(STATIONERY_RESPONSIBLE_GROUP_NAME, SPRoleType.Administrator);
                   

            result
                .Condition(new ListCondition(list => list.Title == "Элементы заказов"))
                    .Permission("Администраторы", SPRoleType.Administrator)
                    .Permission("Администраторы контента", SPRoleType.Editor)
                    .Permission("Все пользователи", SPRoleType.Contributor)
                    .Permission(STATIONERY_RESPONSIBLE_GROUP_NAME, SPRoleType.Administrator);

            return result;
        }

    }
}
