// Stand-in for Microsoft.SharePoint.SPItemEventProperties, SPItemEventDataCollection, SPEventReceiverType and
// SPEventReceiverStatus: what an item event receiver is handed. The stand-in farm (or a host firing receivers)
// builds them with the list, the item's ID and the field values before and after the change.
using System;
using System.Collections.Generic;

namespace Microsoft.SharePoint
{
    public enum SPEventReceiverType
    {
        ItemAdding = 1,
        ItemUpdating = 2,
        ItemDeleting = 3,
        ItemFileMoving = 9,
        ItemAdded = 10001,
        ItemUpdated = 10002,
        ItemDeleted = 10003,
        ItemFileMoved = 10009
    }

    public enum SPEventReceiverStatus
    {
        Continue = 0,
        CancelNoError = 1,
        CancelWithError = 2,
        CancelWithRedirectUrl = 3
    }

    public partial class SPItemEventProperties : IDisposable
    {
        private SPListItem listItem;

        /// <summary>Used by whoever fires the event: the item is read from the list when first asked for (none while adding).</summary>
        public SPItemEventProperties(SPEventReceiverType eventType, SPList list, int listItemId)
        {
            EventType = eventType;
            List = list;
            ListItemId = listItemId;
            BeforeProperties = new SPItemEventDataCollection();
            AfterProperties = new SPItemEventDataCollection();
        }

        public SPEventReceiverType EventType { get; }

        public SPList List { get; }

        public Guid ListId => List.ID;

        public string ListTitle => List.Title;

        public SPWeb Web => List.ParentWeb;

        public Guid WebId => Web.Data.Id;

        public SPSite Site => Web.Site;

        public int ListItemId { get; }

        public SPListItem ListItem
        {
            get
            {
                if (listItem == null && ListItemId > 0 && EventType != SPEventReceiverType.ItemDeleted)
                    listItem = List.GetItemById(ListItemId);
                return listItem;
            }
        }

        public SPItemEventDataCollection BeforeProperties { get; }

        public SPItemEventDataCollection AfterProperties { get; }

        public SPEventReceiverStatus Status { get; set; }

        public string ErrorMessage { get; set; }

        public bool Cancel
        {
            get { return Status != SPEventReceiverStatus.Continue; }
            set { Status = value ? SPEventReceiverStatus.CancelNoError : SPEventReceiverStatus.Continue; }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Field values by internal name; a field not in the collection reads as null.</summary>
    public class SPItemEventDataCollection : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string fieldName]
        {
            get { return values.TryGetValue(fieldName, out var value) ? value : null; }
            set { values[fieldName] = value; }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
