/*
 * Feature receiver that supplies its Unity setup by calling the guarded OfficeDocuments container
 * configuration.
 */
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.OfficeDocuments.Initialization
{
    public class OfficeDocumentsFeatureReceiver : UnityFeatureReceiver
    {
        protected override void UnityConfiguration()
        {
            OfficeDocumentsUnityConfiguration.EnsureConfigured();
        }
    }
}
