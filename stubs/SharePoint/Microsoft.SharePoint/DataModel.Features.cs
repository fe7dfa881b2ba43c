// Stand-in for the overridable events of Microsoft.SharePoint.SPFeatureReceiver (a feature's receiver class, named by
// its Feature.xml); whoever activates the feature calls them.
namespace Microsoft.SharePoint
{
    public abstract partial class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }
    }
}
