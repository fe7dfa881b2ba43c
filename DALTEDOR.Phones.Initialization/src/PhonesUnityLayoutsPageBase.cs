/*
 * Points the layouts page base's Unity configuration hook at the shared one-time phones container
 * setup.
 */
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.Phones.Initialization
{
    public class PhonesUnityLayoutsPageBase : UnityLayoutsPageBase
    {
        protected override void UnityConfiguration()
        {
            PhonesUnityConfiguration.EnsureConfigured();
        }
    }
}
