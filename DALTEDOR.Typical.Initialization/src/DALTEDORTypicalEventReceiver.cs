/*
 * Item event receiver whose Unity setup step runs the solution's shared one-time container
 * configuration.
 */
namespace DALTEDOR.Typical.Initialization
{
    using DALTEDOR.SharePoint.Unity;

    public class DALTEDORTypicalEventReceiver : UnityItemEventReceiver
    {
        protected override void UnityConfiguration() 
        {
            DALTEDORTypicalUnityConfiguration.EnsureConfigured();
        }
    }
}
