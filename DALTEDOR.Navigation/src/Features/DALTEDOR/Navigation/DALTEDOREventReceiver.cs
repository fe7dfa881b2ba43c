/*
 * Sets up the quick launch list when the feature is activated on a site. It installs the
 * "QuickLaunch" module of the navigation data model, fetches the list, and then grants it
 * permissions under elevated privileges. The permission step comes after installation because it
 * needs the list to exist.
 */
namespace DALTEDOR.Navigation.Features.DALTEDOR.Navigation
{
    using Microsoft.SharePoint;
    using SharePoint.Interoperation.Service;
    using System.Runtime.InteropServices;
    using SharePointDataModel;
    using global::DALTEDOR.Security;
    using SecurityConditions = global::DALTEDOR.Security.SecurityConditions;

    /// <summary>
    /// This class handles events raised during feature activation.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("be6c7609-c997-4721-b97f-015a094277d9")]
    public class DALTEDOREventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Group name given Contributor rights on the list by the policy built in FeatureActivated.
        /// </summary>
        public const string ADMIN_GROUP_NAME = "Панель быстрого доступа - Администраторы";
        /// <summary>
        /// Account name given Reader rights on the list by the same policy.
        /// </summary>
        public const string ALL_USERS = @"NT AUTHORITY\прошедшие проверку";

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The feature's parent is cast to a site, so this receiver expects a site-scoped
            // activation.
            SPWeb web = properties.Feature.Parent as SPWeb;

            DataModel model = new NavigationSharePointDataModelConfigurator().Configure();
            NavigationSetup setup = new NavigationSetup(model);
            setup.Install(web, "QuickLaunch");

            ListService listSrv = new ListService();
            var list = listSrv.GetList(web,"QuickLaunch");


            SecurityPolicy policy = new SecurityPolicy();
            // The policy applies only to a list whose title matches this text. Each matching list
            // gets two grants.
            policy.Condition(new SecurityConditions.ListCondition((lst) => lst.Title == "Панель быстрого доступа"))
                .Permission(ADMIN_GROUP_NAME, SPRoleType.Contributor)
                .Permission(ALL_USERS, SPRoleType.Reader);

            // Permissions are assigned with elevated privileges, so they apply even when the
            // activating user cannot change list security.
            new ElevatedPrivilegesSecurityManager().AssignPermissions(list, new SecurityContext() { Web = web, List = list }, policy);
        }
    }
}
