namespace DALTEDOR.Typical.Features.DALTEDOR.Typcal.Menu
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Practices.Unity;
    using Microsoft.SharePoint;
    using global::DALTEDOR.SharePoint.Unity;
    using global::DALTEDOR.Typical.BL;
    using global::DALTEDOR.Typical.Initialization;

    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("7ed36702-07cb-44d0-8d91-95070e5a5207")]
    [UnityContainer("DALTEDOR.UnityContainer")]
    public class DALTEDORTypcalEventReceiver : DALTEDORTypicalFeatureReceiver
    {
        [Dependency]
        public TypicalSetup TypicalSetup { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            var web = properties.Feature.Parent as SPWeb;
            this.TypicalSetup.Install(web.Site.RootWeb);
        }
    }
}
