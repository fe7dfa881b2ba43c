/*
 * Writes and reads a SharePoint lookup field by matching display text against the lookup list. The
 * constructor opens the web that holds the lookup list, and this class owns that web, which is why
 * Dispose releases only lookupWeb. The other objects belong to the caller.
 */
using Microsoft.SharePoint;
using System;
using System.Linq;

namespace DALTEDOR.XMLLoading.BL
{
    public class LookupFieldValueManager : IFieldManager, IDisposable
    {
        private SPSite site;
        private SPWeb web;
        private SPList list;
        private SPFieldLookup field;
        private SPWeb lookupWeb;
        private SPList lookupList;

        public LookupFieldValueManager(SPSite site, SPWeb web, SPList list, SPFieldLookup field)
        {
            this.site = site;
            this.web = web;
            this.list = list;
            this.field = field;

            lookupWeb = site.OpenWeb(this.field.LookupWebId);
            lookupList = lookupWeb.Lists.GetList(new Guid(this.field.LookupList), true);

        }

        public void Set(SPListItem item, string value)
        {
            if (!String.IsNullOrWhiteSpace(value))
            {
                // Scans every item of the lookup list and takes the first one whose lookup column
                // text equals value exactly. Later duplicates are ignored.
                var lookupItem = lookupList.Items.Cast<SPListItem>()
                     .FirstOrDefault(searchItem => Convert.ToString(searchItem[field.LookupField]) == value);

                SPFieldLookupValue lookupValue = null;
                if (lookupItem != null)
                    lookupValue = new SPFieldLookupValue(lookupItem.ID, lookupItem[field.LookupField].ToString());

                // When no item matches, the field is set to null, clearing any previous value.
                // Blank input leaves the field untouched.
                item[field.Id] = lookupValue;
            }
        }

        public string Get(SPListItem item)
        {
            // Stored lookup text has the form "id;#value", so "3;#Paris" returns "Paris".
            return new SPFieldLookupValue(item[field.Id] as String).LookupValue;
        }

        public void Dispose()
        {
            if (lookupWeb != null)
                lookupWeb.Dispose();
        }
    }

}
