// Stand-in for Microsoft.SharePoint.SPFieldLookupValue, SPFieldUserValue and SPFieldUserValueCollection:
// lookup and user field values in SharePoint's "id;#value" form.
using System.Collections.Generic;

namespace Microsoft.SharePoint
{
    public class SPFieldLookupValue
    {
        public SPFieldLookupValue(int lookupId, string lookupValue)
        {
            LookupId = lookupId;
            LookupValue = lookupValue;
        }

        public int LookupId { get; }

        public string LookupValue { get; }
    }

    public class SPFieldUserValue : SPFieldLookupValue
    {
        public SPFieldUserValue(SPWeb web, int lookupId, string lookupValue)
            : base(lookupId, lookupValue)
        {
        }
    }

    public class SPFieldUserValueCollection : List<SPFieldUserValue>
    {
    }
}
