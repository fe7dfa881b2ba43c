// Stand-in for Microsoft.SharePoint.SPContext's list-item context: the item a list form (or a web part on it) shows.
using System;

namespace Microsoft.SharePoint
{
    public partial class SPContext
    {
        /// <summary>The list item the page shows (the host sets it with List).</summary>
        public SPListItem ListItem { get; set; }
        public SPItem Item => ListItem;
        public Guid ListId => List?.ID ?? Guid.Empty;
    }
}
