/*
 * Item event receiver whose Unity configuration hook defers to the shared one-time setup in
 * DALTEDORDocumentsUnityConfiguration.
 */
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.DocumentStore.Initialization
{
    public class DALTEDORDocumentsEventReceiver : UnityItemEventReceiver
    {
        protected override void UnityConfiguration()
        {
            DALTEDORDocumentsUnityConfiguration.EnsureConfigured();
        }
    }
}
