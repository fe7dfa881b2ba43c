// Stand-in for how SharePoint reads lookup columns: a lookup set by its ID alone ("id;#" or "id") reads back with the text of
// the column ShowField of the item it points at, in the lookup's web; a dependent (projected) lookup keeps no value of its own, an item shows
// the column ShowField of the item its primary lookup points at, as "id;#value".
using System;
using System.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPListItem
    {
        private object LookupText(string fieldName, object value)
        {
            var text = value as string;
            if (int.TryParse(text, out var plainId)) text = plainId + ";#";
            if (text == null || !text.EndsWith(";#") || text.IndexOf(";#") != text.Length - 2) return value;
            var field = ParentList.Fields.TryGetFieldByStaticName(fieldName) as SPFieldLookup;
            if (field == null || field is SPFieldUser || string.IsNullOrEmpty(field.LookupList)) return value;
            var id = new SPFieldLookupValue(text).LookupId;
            // A lookup to another web's list (LookupWebId) reads that web's list.
            var web = field.LookupWebId == Guid.Empty || field.LookupWebId == ParentList.ParentWeb.ID ? ParentList.ParentWeb : ParentList.ParentWeb.Site.OpenWeb(field.LookupWebId);
            var target = web.Lists[new Guid(field.LookupList)];
            return target.Items.Cast<SPListItem>().Any(i => i.ID == id) ? id + ";#" + target.GetItemById(id)[field.LookupField] : value;
        }

        private object ProjectedValue(string fieldName)
        {
            var field = ParentList.Fields.TryGetFieldByStaticName(fieldName) as SPFieldLookup;
            if (field == null || !field.IsDependentLookup) return null;
            var primary = (SPFieldLookup)ParentList.Fields[new Guid(field.PrimaryFieldId)];
            var value = this[primary.InternalName] as string;
            if (string.IsNullOrEmpty(value)) return null;
            var id = new SPFieldLookupValue(value).LookupId;
            return id + ";#" + ParentList.ParentWeb.Lists[new Guid(primary.LookupList)].GetItemById(id)[field.LookupField];
        }
    }
}
