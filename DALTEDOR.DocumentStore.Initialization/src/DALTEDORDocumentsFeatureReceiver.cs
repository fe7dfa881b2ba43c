/*
 * Feature receiver whose Unity configuration hook calls the same one-time setup, so feature and
 * item receivers share one registration.
 */
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.DocumentStore.Initialization
{
    public class DALTEDORDocumentsFeatureReceiver : UnityFeatureReceiver
    {
        protected override void UnityConfiguration()
        {
            DALTEDORDocumentsUnityConfiguration.EnsureConfigured();
        }
    }
}
