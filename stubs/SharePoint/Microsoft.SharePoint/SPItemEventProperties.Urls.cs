// Stand-in for the file events of Microsoft.SharePoint.SPItemEventReceiver (ItemFileMoving, ItemFileMoved) and for
// SPItemEventProperties.BeforeUrl, the web-relative URL of the item as it was before the event (after a delete, the
// only way to the item's place: SharePoint hands no ListItem to ItemDeleted).
namespace Microsoft.SharePoint
{
    public partial class SPItemEventReceiver
    {
        public virtual void ItemFileMoving(SPItemEventProperties properties)
        {
        }

        public virtual void ItemFileMoved(SPItemEventProperties properties)
        {
        }
    }

    public partial class SPItemEventProperties
    {
        public string BeforeUrl { get; set; }
    }
}
