/*
 * Points the item event receiver's Unity configuration hook at the shared one-time phones
 * container setup.
 */
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.Phones.Initialization
{
    public class PhonesUnityEventReceiver : UnityItemEventReceiver
    {
        protected override void UnityConfiguration()
        {
            PhonesUnityConfiguration.EnsureConfigured();
        }
    }
}
