using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.OrderToSupport.BL;
using DALTEDOR.OrderToSupport.Initialization;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.Security;

namespace DALTEDOR.OrderToSupport.Features.DALTEDOR.Typical.Support
{

    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("2ad044fd-1d10-44a9-a268-fc88622c4e6c")]
    [UnityContainer("DALTEDOR.OrderToSupport.UnityContainer")]
    public class DALTEDORTypicalEventReceiver : OrderToSupportFeatureReceiver
    {
        [Dependency]
        public SupportSetup SupportSetup { get; set; }

        [Dependency("DALTEDOR.OrderToSupport.SecurityPolicy")]
        public SecurityPolicy SecurityPolicy { get; set; }

        [Dependency]
        public ElevatedPrivilegesSecurityManager ElevatedPrivilegesSecurityManager { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;
            SupportSetup.Install(web);

            foreach (SPList l in web.Lists)
                ElevatedPrivilegesSecurityManager.AssignPermissions(l, new SecurityContext { Web = web, List = l }, SecurityPolicy);
        }
    }
}
