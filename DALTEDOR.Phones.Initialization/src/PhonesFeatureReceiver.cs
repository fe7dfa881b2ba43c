/*
 * Points the feature receiver's Unity configuration hook at the shared one-time phones container
 * setup.
 */
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.Phones.Initialization
{
    public class PhonesFeatureReceiver : UnityFeatureReceiver
    {
        protected override void UnityConfiguration()
        {
            PhonesUnityConfiguration.EnsureConfigured();
        }
    }
}
