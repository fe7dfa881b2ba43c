namespace DALTEDOR.Typical.Features.DALTEDOR.Typical.DocumentStore
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Practices.Unity;
    using Microsoft.SharePoint;
    using global::DALTEDOR.SharePoint.Unity;
    using global::DALTEDOR.Typical.Initialization;
    using global::DALTEDOR.SharePointDataModel;

    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("424f8281-b423-4a2a-b64a-c4de414f594d")]
    [UnityContainer("DALTEDOR.UnityContainer")]
    public class DALTEDORTypicalEventReceiver : DALTEDORTypicalFeatureReceiver
    {
        [Dependency("DALTEDOR.Typical")]
        public DataModel DataModel { get; set; }

        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            var web = properties.Feature.Parent as SPWeb;   
            this.DataModelConfigurationService.Install(this.DataModel, "DocumentStore", web);
        }
    }
}
