// Stand-in for the text form of SharePoint's field values (SPFieldLookupValue, SPFieldUserValue, their
// collections, SPFieldLookupValueCollection and SPFieldUrlValue): "id;#value", "id;#value;#id;#value" and
// "url, description", as list items store them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPFieldLookupValue
    {
        public SPFieldLookupValue()
        {
        }

        public SPFieldLookupValue(string fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue)) return;
            var parts = fieldValue.Split(new[] { ";#" }, 2, StringSplitOptions.None);
            int id;
            if (!int.TryParse(parts[0], out id))
                throw new ArgumentException("Invalid lookup value: " + fieldValue);
            LookupId = id;
            LookupValue = parts.Length > 1 ? parts[1] : string.Empty;
        }

        public override string ToString() => LookupId + ";#" + LookupValue;

        /// <summary>Splits "id;#value;#id;#value" into pairs.</summary>
        internal static IEnumerable<Tuple<int, string>> Split(string fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue)) yield break;
            var parts = fieldValue.Split(new[] { ";#" }, StringSplitOptions.None);
            for (var i = 0; i + 1 < parts.Length; i += 2)
                yield return Tuple.Create(int.Parse(parts[i]), parts[i + 1]);
        }
    }

    public partial class SPFieldUserValue
    {
        public SPFieldUserValue(SPWeb web, string fieldValue)
            : base(fieldValue)
        {
            this.web = web;
        }
    }

    public partial class SPFieldUserValueCollection
    {
        public SPFieldUserValueCollection()
        {
        }

        public SPFieldUserValueCollection(SPWeb web, string fieldValue)
        {
            AddRange(SPFieldLookupValue.Split(fieldValue).Select(p => new SPFieldUserValue(web, p.Item1, p.Item2)));
        }

        public override string ToString() => string.Join(";#", this.Select(v => v.ToString()));
    }

    public class SPFieldLookupValueCollection : List<SPFieldLookupValue>
    {
        public SPFieldLookupValueCollection()
        {
        }

        public SPFieldLookupValueCollection(string fieldValue)
        {
            AddRange(SPFieldLookupValue.Split(fieldValue).Select(p => new SPFieldLookupValue(p.Item1, p.Item2)));
        }

        public override string ToString() => string.Join(";#", this.Select(v => v.ToString()));
    }

    public class SPFieldUrlValue
    {
        public SPFieldUrlValue()
        {
        }

        public SPFieldUrlValue(string fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue)) return;
            var comma = fieldValue.IndexOf(", ", StringComparison.Ordinal);
            Url = comma < 0 ? fieldValue : fieldValue.Substring(0, comma).Replace(",,", ",");
            Description = comma < 0 ? fieldValue : fieldValue.Substring(comma + 2);
        }

        public string Url { get; set; }

        public string Description { get; set; }

        public override string ToString() => (Url ?? string.Empty).Replace(",", ",,") + ", " + Description;
    }
}
