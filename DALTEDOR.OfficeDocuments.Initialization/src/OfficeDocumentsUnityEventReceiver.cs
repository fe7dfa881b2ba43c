/*
 * Item event receiver that prepares the OfficeDocuments Unity container through the same guarded
 * setup.
 */
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.OfficeDocuments.Initialization
{
    public class OfficeDocumentsUnityEventReceiver : UnityItemEventReceiver
    {
        protected override void UnityConfiguration()
        {
            OfficeDocumentsUnityConfiguration.EnsureConfigured();
        }
    }
}
