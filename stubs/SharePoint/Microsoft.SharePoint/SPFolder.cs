// Stand-in for Microsoft.SharePoint.SPFolder: the root folder of a list or a folder item in it.
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public partial class SPFolder
    {
        private readonly SPList list;

        internal SPFolder(SPList list, SPListItem item)
        {
            this.list = list;
            Item = item;
        }

        /// <summary>The folder's item (null for the list's root folder).</summary>
        public SPListItem Item { get; }

        public string Name => list == null || Missing ? webPath.Substring(webPath.LastIndexOf('/') + 1) : Item == null ? list.Data.Url.Substring(list.Data.Url.LastIndexOf('/') + 1) : Item.Data.Name;

        /// <summary>URL relative to the web.</summary>
        public string Url => list == null || Missing ? webPath : Item == null ? list.Data.Url : Urls.Combine(list.Data.Url, Item.Data.Path);

        public string ServerRelativeUrl => Urls.Combine(ParentWeb.ServerRelativeUrl, Url);
    }
}
