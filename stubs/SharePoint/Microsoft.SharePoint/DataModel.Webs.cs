// Stand-in for the members of Microsoft.SharePoint the data model (DALTEDOR.SharePointDataModel) and the lookup field (DALTEDOR.LookupColumn) call beyond
// the service layer: SPSite.AllWebs (every web of the site collection) and the value types it names.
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

    /// <summary>A multi-choice field's value; the data model only names its type.</summary>
    public class SPFieldMultiChoiceValue
    {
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
