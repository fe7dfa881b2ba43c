using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.OrderStationery.Initialization;
using DALTEDOR.SharePoint.Unity;

namespace OrderStationery
{
    // could define other Feature Receivers in that file with UnityRegistration attribute
    // they all have to use the same unity container instance defined with UnityContainerAttribute
    public class OrderStationeryFeatureReceiver : UnityFeatureReceiver
    {
        protected override void UnityConfiguration()
        {
            StationeryUnityConfiguration.EnsureConfigured();
        }
    }
}
