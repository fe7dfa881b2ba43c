// Stand-in for the parts of Microsoft.SharePoint.SPListItem and SPListItemCollection that write and remove
// items: field values are kept as SharePoint stores them (lookup, user and URL values as their text, the
// built-in ID and FileRef read from the item), SystemUpdate, Delete, and a collection holding a query's result.
using System;
using System.Collections.Generic;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public partial class SPListItem
    {
        private object BuiltInValue(string fieldName) => Data.Id == 0 ? null : fieldName == "ID" ? (object)Data.Id
            : fieldName == "FileRef" ? Urls.Combine(Web.ServerRelativeUrl, Url) : ProjectedValue(fieldName);

        private static object StoredValue(object value)
        {
            if (value is SPPrincipal principal)
                return principal.ID + ";#" + principal.Name;
            if (value is SPFieldLookupValue || value is SPFieldLookupValueCollection || value is SPFieldUserValueCollection || value is SPFieldUrlValue)
                return value.ToString();
            return value;
        }

        public void SystemUpdate(bool incrementListItemVersion)
        {
            Update();
        }

        public void Delete()
        {
            FireItemEvent(SPEventReceiverType.ItemDeleting, Data.Id, Data.Values, new Dictionary<string, object>());
            ParentList.Data.Items.Remove(Data);
            ParentList.LastItemDeletedDate = DateTime.UtcNow;
            FireItemEvent(SPEventReceiverType.ItemDeleted, Data.Id, Data.Values, new Dictionary<string, object>());
        }
    }

    public partial class SPListItemCollection
    {
        private readonly List<ItemData> queried;

        internal SPListItemCollection(SPList list, List<ItemData> items)
        {
            this.list = list;
            queried = items;
        }
    }
}
