// Stand-in for Microsoft.SharePoint.SPListItem, SPListItemCollection and SPFileSystemObjectType: an item
// keeps its own copy of the field values until Update() writes them to the content store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public enum SPFileSystemObjectType
    {
        Invalid = -1,
        File = 0,
        Folder = 1
    }

    public partial class SPListItem : SPItem
    {
        internal readonly ItemData Data;
        private readonly Dictionary<string, object> values;

        internal SPListItem(SPList list, ItemData data)
        {
            ParentList = list;
            Data = data;
            values = new Dictionary<string, object>(data.Values);
        }

        public SPList ParentList { get; }

        public int ID => Data.Id;

        public string Title => this["Title"] as string;

        public override object this[string fieldName]
        {
            get { return values.TryGetValue(fieldName, out var value) ? LookupText(fieldName, value) : BuiltInValue(fieldName); }
            set { values[fieldName] = StoredValue(value); }
        }

        public SPFolder Folder => Data.FileSystemObjectType == (int)SPFileSystemObjectType.Folder ? new SPFolder(ParentList, this) : null;

        public void Update()
        {
            var list = ParentList.Data;
            var adding = Data.Id == 0;
            if (adding) { ApplyDefaultValues(); ApplyCreationValues(); }
            else StampEditor();
            FireItemEvent(adding ? SPEventReceiverType.ItemAdding : SPEventReceiverType.ItemUpdating, Data.Id, Data.Values, values);
            if (Data.Id == 0)
            {
                Data.Id = list.NextItemId++;
                Data.UniqueId = Guid.NewGuid();
                if (Data.Name == null) Data.Name = Data.Id + "_.000";
                list.Items.Add(Data);
            }
            Data.Values = new Dictionary<string, object>(values);
            ParentList.LastItemModifiedDate = DateTime.UtcNow;
            // Unlike SharePoint, where the -ed receivers run asynchronously unless registered as
            // synchronous, this stub runs them here on the calling thread, so they finish before
            // Update returns.
            FireItemEvent(adding ? SPEventReceiverType.ItemAdded : SPEventReceiverType.ItemUpdated, Data.Id, Data.Values, values);
        }

        internal override SecurableData SecurableData => Data;

        internal override SPSecurableObject ParentSecurableObject
        {
            get
            {
                if (Data.FolderPath.Length == 0) return ParentList;
                var folder = ParentList.Data.Items.First(i => i.FileSystemObjectType == (int)SPFileSystemObjectType.Folder && i.Path == Data.FolderPath);
                return new SPListItem(ParentList, folder);
            }
        }

        internal override SPWeb SecurityWeb => ParentList.ParentWeb;
    }

    public partial class SPListItemCollection : IEnumerable
    {
        private readonly SPList list;

        internal SPListItemCollection(SPList list)
        {
            this.list = list;
        }

        private List<ItemData> Data => queried ?? list.Data.Items.Where(i => i.FileSystemObjectType != (int)SPFileSystemObjectType.Folder).ToList();

        public int Count => Data.Count;

        /// <summary>Creates a file or folder item in the folder at folderUrl (server-relative, web-relative or empty for the root).</summary>
        public SPListItem Add(string folderUrl, SPFileSystemObjectType underlyingObjectType, string leafName)
        {
            var root = list.RootFolder;
            var path = (folderUrl ?? "").TrimEnd('/');
            foreach (var prefix in new[] { root.ServerRelativeUrl, root.Url })
                if (Urls.IsUnder(path, prefix)) { path = path.Substring(prefix.Length); break; }
            path = path.Trim('/');
            if (path.Length > 0 && !list.Data.Items.Any(i => i.FileSystemObjectType == (int)SPFileSystemObjectType.Folder && i.Path == path))
                throw new ArgumentException("Folder " + folderUrl + " does not exist.");
            var data = new ItemData { FileSystemObjectType = (int)underlyingObjectType, FolderPath = path, Name = leafName };
            return new SPListItem(list, data);
        }

        public IEnumerator GetEnumerator() => Data.Select(i => new SPListItem(list, i)).ToList().GetEnumerator();
    }
}
