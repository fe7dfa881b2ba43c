using System;
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.OfficeDocuments.BL;
using DALTEDOR.OfficeDocuments.Initialization;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.OfficeDocuments.Features.DALTEDOR.OfficeDocuments
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("53a10162-f8f1-45d2-89be-f30a428850c1")]
    [UnityContainer("DALTEDOR.OfficeDocuments.UnityContainer")]
    public class DALTEDOREventReceiver : OfficeDocumentsFeatureReceiver
    {

        [Dependency]
        public OfficeDocumentsSetup OfficeDocumentsSetup
        {
            get;
            set;
        }
        private QuickLaunchConfigure quickLaunch;


        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;
            OfficeDocumentsSetup.Install(web);
            quickLaunch = new QuickLaunchConfigure();
            quickLaunch.AddToQuickLaunch(web, "Регистрационные карточки", "/Lists/Office_documents/AllItems.aspx", 1);
        }
    }
}
