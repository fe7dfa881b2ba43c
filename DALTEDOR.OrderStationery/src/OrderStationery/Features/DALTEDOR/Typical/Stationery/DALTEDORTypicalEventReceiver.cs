/*
 * When a feature whose parent is a web is activated, this runs StationerySetup.Install on that
 * web. It then applies the SecurityPolicy to every list in the web through
 * ElevatedPrivilegesSecurityManager. Its three collaborators are marked for Unity property
 * injection, and the policy is resolved by its registration name.
 */
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.OrderStationery.BL;
using DALTEDOR.Security;
using DALTEDOR.SharePoint.Unity;

namespace OrderStationery.Features.DALTEDOR.Typical.Stationery
{
    [Guid("ad8ff4ce-8929-4ee7-ab48-162a77c78ce3")]
    [UnityContainer("DALTEDOR.OrderStationery.UnityContainer")]
    public class DALTEDORTypicalEventReceiver : OrderStationeryFeatureReceiver
    {
        [Dependency]
        public StationerySetup StationerySetup { get; set; }

        [Dependency("DALTEDOR.OrderStationery.SecurityPolicy")]
        public SecurityPolicy SecurityPolicy { get; set; }

        [Dependency]
        public ElevatedPrivilegesSecurityManager ElevatedPrivilegesSecurityManager { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            var web = properties.Feature.Parent as SPWeb;
            StationerySetup.Install(web);

            // The loop runs after Install, so it sees the web's lists as they stand once setup has
            // finished.
            foreach (SPList list in web.Lists)
                ElevatedPrivilegesSecurityManager.AssignPermissions(list, new SecurityContext() { Web = web, List = list }, SecurityPolicy);
        }
    }
}
