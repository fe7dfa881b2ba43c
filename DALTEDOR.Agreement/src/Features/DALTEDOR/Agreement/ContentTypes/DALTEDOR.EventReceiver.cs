/*
 * Feature receiver that installs the agreement content types into a site collection's root web
 * when the feature is activated. It uses an AgreementSetup instance that Unity injects through the
 * property marked Dependency.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using System.Security.Permissions;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;
using DALTEDOR.Agreement.BL;
using DALTEDOR.Logging;

namespace DALTEDOR.Agreement.Features.DALTEDOR.Agreement.ContentTypes
{
    [Guid("c2b5aabe-722e-43f3-83ad-d75a29be572c")]
    [UnityContainer("DALTEDOR.Agreement.UnityContainer")]
    public class DALTEDORAgreementEventReceiver : AgreementFeatureReceiver
    {
        [Dependency]
        public AgreementSetup AgreementSetup { get; set; }

        [Dependency]
        public ILog log { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The feature parent is cast to SPSite, so this receiver expects a
            // site-collection-scoped feature.
            SPSite site = properties.Feature.Parent as SPSite;
            AgreementSetup.InstallContentTypes(site.RootWeb);
        }
    }
}
