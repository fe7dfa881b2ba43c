namespace DALTEDOR.Typical.Features.DALTEDOR.Typical.Likes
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

    [Guid("60b254bb-39cd-4435-96ac-ea83c9561168")]
    [UnityContainer("DALTEDOR.UnityContainer")]
    public class DALTEDORTypicalEventReceiver : DALTEDORTypicalFeatureReceiver
    {
        [Dependency("DALTEDOR.Typical")]
        public DataModel DataModel { get; set; }

        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            var web = (properties.Feature.Parent as SPWeb).Site.RootWeb;
            this.DataModelConfigurationService.Install(this.DataModel, "Likes", web);
            this.DataModelConfigurationService.Install(this.DataModel, "Comments", web);
        }
    }
}
