using DALTEDOR.Typical.BL.EventReceiver.Service;
using Microsoft.SharePoint;
using System.Runtime.InteropServices;
using Microsoft.SharePoint.Administration;

namespace DALTEDOR.SharePointReporting2013.Features.List
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("14285dbb-3aa5-49e2-86ae-d7ea0514761c")]
    public class ListEventReceiver : SPFeatureReceiver
    {
        const string moduleName = "SPReporting";

        /// <summary>
        /// Feature activation
        /// </summary>
        /// <param name="properties">SPFeatureReceiverProperties</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            FeatureERModuleServiceInst.Activate(properties, moduleName);
        }

        /// <summary>
        /// Feature deactivating
        /// </summary>
        /// <param name="properties">SPFeatureReceiverProperties</param>
        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            FeatureERModuleServiceInst.Deactivate(properties, moduleName);
        }


        public FeatureERModuleService FeatureERModuleServiceInst
        {
            get
            {
                return new FeatureERModuleService();
            }
        }
    }
}
