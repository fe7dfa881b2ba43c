// Stand-in for Microsoft.SharePoint.SPFeatureReceiver, the base of feature event receivers.
namespace Microsoft.SharePoint
{
    public abstract partial class SPFeatureReceiver
    {
    }
}
