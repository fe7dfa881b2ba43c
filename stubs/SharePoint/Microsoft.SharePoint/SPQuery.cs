// Stand-in for Microsoft.SharePoint.SPQuery and SPList.GetItems(SPQuery): runs a CAML query (the inner part
// of <Query>: Where, OrderBy) over the list's items in memory, as the content database would.
// Where: And, Or, Eq, Neq, Lt, Gt, Leq, Geq, Contains, BeginsWith, IsNull, IsNotNull, In, Includes,
// NotIncludes; FieldRef LookupId="TRUE" compares lookup/user IDs; DateTime values compare by date unless
// IncludeTimeValue="TRUE"; <Today OffsetDays=".."/> is today's date, <UserID/> the current user's ID.
// Text compares ignore case.
// Scope: the query's folder only (items and folders), "Recursive" (all items) or "RecursiveAll".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public class SPQuery
    {
        public SPQuery()
        {
        }

        public string Query { get; set; }

        public uint RowLimit { get; set; }

        public string ViewAttributes { get; set; }

        /// <summary>
        /// GetItems here never reads ViewFields, so returned items carry every field, while in
        /// SharePoint ViewFields limits the fields the returned items hold.
        /// </summary>
        public string ViewFields { get; set; }

        public SPFolder Folder { get; set; }
    }

    public partial class SPList
    {
        public SPListItemCollection GetItems(SPQuery query)
        {
            var scope = CamlQuery.Scope(query.ViewAttributes);
            var folderPath = query.Folder != null && query.Folder.Item != null ? query.Folder.Item.Data.Path : "";
            // Only Recursive and RecursiveAll are told apart here. Any other Scope, FilesOnly
            // included, takes the folder-only branch and also returns the folder's subfolders,
            // while SharePoint's FilesOnly scope returns only the folder's files.
            IEnumerable<ItemData> items = Data.Items.Where(i =>
                scope == "RecursiveAll" ? Urls.IsUnder(i.FolderPath, folderPath) || folderPath.Length == 0
                : scope == "Recursive" ? i.FileSystemObjectType != (int)SPFileSystemObjectType.Folder && (folderPath.Length == 0 || Urls.IsUnder(i.FolderPath, folderPath))
                : i.FolderPath == folderPath);
            var result = CamlQuery.Run(this, items, query.Query);
            if (query.RowLimit > 0) result = result.Take((int)query.RowLimit).ToList();
            return new SPListItemCollection(this, result);
        }
    }
}

namespace SharePointStandIn
{
    using Microsoft.SharePoint;

    internal static class CamlQuery
    {
        internal static string Scope(string viewAttributes)
        {
            if (string.IsNullOrEmpty(viewAttributes)) return "";
            var attributes = XElement.Parse("<View " + viewAttributes + " />");
            return (string)attributes.Attribute("Scope") ?? "";
        }

        internal static List<ItemData> Run(SPList list, IEnumerable<ItemData> items, string caml)
        {
            var query = XElement.Parse("<Query>" + (caml ?? "") + "</Query>");
            var where = query.Element("Where");
            var condition = where == null ? null : where.Elements().FirstOrDefault();
            var views = items.Select(i => new SPListItem(list, i)).ToList();
            if (condition != null) views = views.Where(i => Matches(i, condition)).ToList();
            var orderBy = query.Element("OrderBy");
            var keys = orderBy == null ? new List<XElement>() : orderBy.Elements("FieldRef").ToList();
            IOrderedEnumerable<SPListItem> ordered = views.OrderBy(i => 0);
            foreach (var key in keys)
            {
                var name = (string)key.Attribute("Name");
                var descending = string.Equals((string)key.Attribute("Ascending"), "FALSE", StringComparison.OrdinalIgnoreCase);
                ordered = descending ? ordered.ThenByDescending(i => i[name], ValueComparer.Instance) : ordered.ThenBy(i => i[name], ValueComparer.Instance);
            }
            if (keys.Count == 0) ordered = ordered.ThenBy(i => i.ID);
            return ordered.Select(i => i.Data).ToList();
        }

        private static bool Matches(SPListItem item, XElement condition)
        {
            switch (condition.Name.LocalName)
            {
                case "And": return condition.Elements().All(c => Matches(item, c));
                case "Or": return condition.Elements().Any(c => Matches(item, c));
            }
            var fieldRef = condition.Element("FieldRef");
            var byId = string.Equals((string)fieldRef.Attribute("LookupId"), "TRUE", StringComparison.OrdinalIgnoreCase);
            var raw = item[(string)fieldRef.Attribute("Name")];
            var actual = Values(raw, byId);
            switch (condition.Name.LocalName)
            {
                case "IsNull": return actual.Count == 0;
                case "IsNotNull": return actual.Count > 0;
                case "In":
                    return condition.Element("Values").Elements("Value").Any(v => actual.Any(a => Compare(a, v) == 0));
            }
            var value = condition.Element("Value");
            if (value.Element("UserID") != null)
                value = new XElement("Value", new XAttribute("Type", "Integer"), item.ParentList.ParentWeb.CurrentUser.ID);
            switch (condition.Name.LocalName)
            {
                case "Eq":
                case "Includes": return actual.Any(a => Compare(a, value) == 0);
                case "Neq":
                case "NotIncludes": return !actual.Any(a => Compare(a, value) == 0);
                case "Lt": return actual.Any(a => Compare(a, value) < 0);
                case "Leq": return actual.Any(a => Compare(a, value) <= 0);
                case "Gt": return actual.Any(a => Compare(a, value) > 0);
                case "Geq": return actual.Any(a => Compare(a, value) >= 0);
                case "Contains": return actual.Any(a => Text(a).IndexOf(value.Value, StringComparison.OrdinalIgnoreCase) >= 0);
                case "BeginsWith": return actual.Any(a => Text(a).StartsWith(value.Value, StringComparison.OrdinalIgnoreCase));
                // CAML operators that SharePoint evaluates but this switch lacks, such as
                // DateRangesOverlap and Membership, end up here and throw an SPException.
                default: throw new SPException("CAML element " + condition.Name.LocalName + " is not supported by the stand-in.");
            }
        }

        /// <summary>The item's value as the values a condition can match: lookup/user values split into IDs or texts.</summary>
        private static List<object> Values(object raw, bool byId)
        {
            if (raw == null || raw as string == "") return new List<object>();
            var text = raw as string;
            if (text != null && LooksLikeLookup(text))
            {
                var pairs = SPFieldLookupValue.Split(text).ToList();
                return byId ? pairs.Select(p => (object)p.Item1).ToList() : pairs.Select(p => (object)p.Item2).ToList();
            }
            return new List<object> { raw };
        }

        private static bool LooksLikeLookup(string text)
        {
            var separator = text.IndexOf(";#", StringComparison.Ordinal);
            int id;
            return separator > 0 && int.TryParse(text.Substring(0, separator), out id);
        }

        private static string Text(object value) => value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();

        /// <summary>Compares the item's value with a CAML Value element, by the element's Type.</summary>
        private static int Compare(object actual, XElement value)
        {
            var type = (string)value.Attribute("Type") ?? "Text";
            switch (type)
            {
                case "DateTime":
                    var withTime = string.Equals((string)value.Attribute("IncludeTimeValue"), "TRUE", StringComparison.OrdinalIgnoreCase);
                    var expected = DateValue(value);
                    var date = actual is DateTime d ? d : DateTime.Parse(Text(actual), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    return withTime ? date.CompareTo(expected) : date.Date.CompareTo(expected.Date);
                case "Number":
                case "Integer":
                case "Counter":
                case "Currency":
                case "Lookup":
                case "User":
                    double number;
                    if (double.TryParse(Text(actual), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        return number.CompareTo(double.Parse(value.Value, NumberStyles.Float, CultureInfo.InvariantCulture));
                    break;
                case "Boolean":
                    var flag = actual is bool b ? b : Text(actual) == "1" || string.Equals(Text(actual), "true", StringComparison.OrdinalIgnoreCase);
                    return flag.CompareTo(value.Value == "1" || string.Equals(value.Value, "true", StringComparison.OrdinalIgnoreCase));
            }
            return string.Compare(Text(actual), value.Value, StringComparison.OrdinalIgnoreCase);
        }

        private static DateTime DateValue(XElement value)
        {
            var today = value.Element("Today");
            if (today != null)
                return DateTime.Today.AddDays((int?)today.Attribute("OffsetDays") ?? 0);
            return DateTime.Parse(value.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        private class ValueComparer : IComparer<object>
        {
            internal static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
                if (x.GetType() == y.GetType() && x is IComparable c) return c.CompareTo(y);
                return string.Compare(Text(x), Text(y), StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
