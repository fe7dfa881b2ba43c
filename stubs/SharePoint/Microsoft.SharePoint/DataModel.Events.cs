// Stand-in for the overridable item events of Microsoft.SharePoint.SPItemEventReceiver that DALTEDOR.LookupColumn's cross-site
// lookup receiver handles; whoever fires item events calls them.
namespace Microsoft.SharePoint
{
    public partial class SPItemEventReceiver
    {
        public virtual void ItemAdded(SPItemEventProperties properties)
        {
        }

        public virtual void ItemUpdated(SPItemEventProperties properties)
        {
        }

        public virtual void ItemDeleting(SPItemEventProperties properties)
        {
        }
    }
}
