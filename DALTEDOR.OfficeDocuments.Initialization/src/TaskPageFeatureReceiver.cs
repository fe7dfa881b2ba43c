/*
 * Feature receiver whose Unity step runs the TaskPage container setup rather than the
 * OfficeDocuments one.
 */
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.OfficeDocuments.Initialization
{
    public class TaskPageFeatureReceiver : UnityFeatureReceiver
    {
        protected override void UnityConfiguration()
        {
            TaskPageUnityConfiguration.EnsureConfigured();
        }
    }
}
