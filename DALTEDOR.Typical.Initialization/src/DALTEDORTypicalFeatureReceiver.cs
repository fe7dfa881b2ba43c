/*
 * Feature receiver that, like the item receiver, runs the shared one-time container configuration
 * in its Unity setup step.
 */
namespace DALTEDOR.Typical.Initialization
{
    using DALTEDOR.SharePoint.Unity;

    public class DALTEDORTypicalFeatureReceiver : UnityFeatureReceiver
    {
        protected override void UnityConfiguration()
        {
            DALTEDORTypicalUnityConfiguration.EnsureConfigured();
        }
    }
}
