using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.Security;
using DALTEDOR.XMLLoading.BL;
using Microsoft.Practices.Unity;
using DALTEDOR.XMLLoading.Initialization;

namespace XMLLoading.Features.XMLLoading
{
    /// <summary>
    /// This class handles the event raised after the feature has been activated.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("7433cc4c-0ffa-4be5-be35-c76fde79a697")]
    [UnityContainer("DALTEDOR.XMLLoading.UnityContainer")]
    public class XMLLoadingEventReceiver : UnityFeatureReceiver
    {
        [Dependency]
        public XMLLoadingSetup XMLLoadingSetup { get; set; }
        [Dependency("DALTEDOR.XMLLoading.SecurityPolicy")]
        public SecurityPolicy SecurityPolicy { get; set; }
        [Dependency]
        public ElevatedPrivilegesSecurityManager ElevatedPrivilegesSecurityManager { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;

            XMLLoadingSetup.Install(web);
            
        }
        protected override void UnityConfiguration()
        {
            XMLLoadingUnityConfiguration.EnsureConfigured();
        }
    }
}
