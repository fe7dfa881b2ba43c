// Stand-in for Microsoft.SharePoint.SPFieldLookupValue, SPFieldUserValue and SPFieldUserValueCollection:
// lookup and user field values in SharePoint's "id;#value" form.
using System.Collections.Generic;

namespace Microsoft.SharePoint
{
    public partial class SPFieldLookupValue
    {
        public SPFieldLookupValue(int lookupId, string lookupValue)
        {
            LookupId = lookupId;
            LookupValue = lookupValue;
        }

        public int LookupId { get; set; }

        public string LookupValue { get; }
    }

    public partial class SPFieldUserValue : SPFieldLookupValue
    {
        public SPFieldUserValue(SPWeb web, int lookupId, string lookupValue)
            : base(lookupId, lookupValue)
        {
            this.web = web;
        }
    }

    public partial class SPFieldUserValueCollection : List<SPFieldUserValue>
    {
    }
}
