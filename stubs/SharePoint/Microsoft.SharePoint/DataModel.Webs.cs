// Stand-in for the members of Microsoft.SharePoint the data model (064) and the lookup field (036) call beyond
// the service layer: SPSite.AllWebs (every web of the site collection) and the multi-choice value's text form.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPSite
    {
        public SPWebCollection AllWebs => new SPWebCollection(this);
    }

    public partial class SPWebCollection
    {
        private readonly SPSite site;

        internal SPWebCollection(SPSite site)
        {
            this.site = site;
        }

        public SPWeb this[Guid id] => site != null ? site.OpenWeb(id) : Open(web.Data.Webs.First(w => w.Id == id));

        public int Count => AllOf().Count();

        private IEnumerable<SPWeb> AllOf()
        {
            if (site == null) return web.Data.Webs.Select(Open);
            var all = new List<SPWeb>();
            var pending = new Queue<SPWeb>(new[] { site.RootWeb });
            while (pending.Count > 0)
            {
                var current = pending.Dequeue();
                all.Add(current);
                foreach (SPWeb child in current.Webs) pending.Enqueue(child);
            }
            return all;
        }
    }

    /// <summary>A multi-choice value in the form list items store it: ";#a;#b;#".</summary>
    public class SPFieldMultiChoiceValue
    {
        private readonly List<string> choices = new List<string>();

        public SPFieldMultiChoiceValue()
        {
        }

        public SPFieldMultiChoiceValue(string value)
        {
            if (!string.IsNullOrEmpty(value))
                choices.AddRange(value.Split(new[] { ";#" }, StringSplitOptions.RemoveEmptyEntries));
        }

        public int Count => choices.Count;

        public string this[int index] => choices[index];

        public void Add(string choice) => choices.Add(choice);

        public override string ToString() => choices.Count == 0 ? string.Empty : ";#" + string.Join(";#", choices) + ";#";
    }
}

namespace Microsoft.SharePoint.Taxonomy
{
    /// <summary>A managed-metadata value; the data model only names its type.</summary>
    public class TaxonomyFieldValue
    {
    }

    public class TaxonomyFieldValueCollection : List<TaxonomyFieldValue>
    {
    }
}
