/*
 * On activation, this applies the injected security policy through the elevated-privileges manager
 * at three levels: to the web, to each of its lists, and to the items of the list whose root
 * folder is named "QuickLaunch". Each call gets a SecurityContext that carries the web, the web
 * and list, or the web, list and item, matching the object being secured. Deactivation only reads
 * the parent web and changes nothing.
 */
namespace DALTEDOR.Typical.Features.DALTEDOR.Typcal.DepartmentSiteSecurity
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Practices.Unity;
    using Microsoft.SharePoint;
    using global::DALTEDOR.Security;
    using global::DALTEDOR.SharePoint.Unity;
    using global::DALTEDOR.Typical.Initialization;

    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("772608ba-cdd4-40f5-97b9-de581dd266a5")]
    [UnityContainer("DALTEDOR.UnityContainer")]
    public class DALTEDORTypcalEventReceiver : DALTEDORTypicalFeatureReceiver
    {
        [Dependency("DALTEDOR.Typical.SecurityPolicy")]
        public SecurityPolicy SecurityPolicy { get; set; }

        [Dependency]
        public ElevatedPrivilegesSecurityManager ElevatedPrivilegesSecurityManager { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            var web = properties.Feature.Parent as SPWeb;
            this.ElevatedPrivilegesSecurityManager.AssignPermissions(web, new SecurityContext() { Web = web }, this.SecurityPolicy);

            foreach (SPList list in web.Lists)
            {
                this.ElevatedPrivilegesSecurityManager.AssignPermissions(list, new SecurityContext() { Web = web, List = list }, this.SecurityPolicy);

                // The list is matched by its root folder name, which is its URL name and not its
                // display title.
                if (list.RootFolder.Name == "QuickLaunch")
                {
                    foreach (SPListItem item in list.Items)
                    {
                        // The item titled "Главная" is left out of the item-level call, so only
                        // the list-level call above covers it.
                        if (item.Title != "Главная")
                            this.ElevatedPrivilegesSecurityManager.AssignPermissions(item, new SecurityContext() { Web = web, List = list, ListItem = item }, this.SecurityPolicy);
                    }
                }
            }
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            var web = properties.Feature.Parent as SPWeb;
        }
    }
}
