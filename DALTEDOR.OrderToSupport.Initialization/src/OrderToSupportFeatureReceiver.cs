/*
 * Feature receiver whose Unity setup hook runs the shared one-time container configuration in
 * SupportUnityConfiguration.
 */
using Microsoft.SharePoint;
using DALTEDOR.OrderToSupport.SharePointDataModel;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.OrderToSupport.Initialization
{
	public class OrderToSupportFeatureReceiver : UnityFeatureReceiver
	{
		protected override void UnityConfiguration()
		{
			SupportUnityConfiguration.EnsureConfigured();
		}
	}
}
