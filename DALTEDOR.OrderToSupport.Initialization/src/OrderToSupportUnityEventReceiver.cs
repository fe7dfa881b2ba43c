/*
 * Item event receiver that runs the same once-only Unity container configuration as the feature
 * receiver.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.OrderToSupport.Initialization
{
	public class OrderToSupportUnityEventReceiver : UnityItemEventReceiver
	{
		protected override void UnityConfiguration()
		{
			SupportUnityConfiguration.EnsureConfigured();
		}
	}
}
