/*
 * Reads and writes one SharePoint field of a list item as text. Set leaves the item unchanged for
 * null or blank input; otherwise the field parses and validates the string for its type. Get
 * returns null for non-string values.
 */
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.XMLLoading.BL
{
    public class DefaultFieldValueManager : IFieldManager
    {
        private SPSite site;
        private SPWeb web;
        private SPList list;
        private SPField field;

        public DefaultFieldValueManager(SPSite site, SPWeb web, SPList list, SPField field)
        {
            this.site = site;
            this.web = web;
            this.list = list;
            this.field = field;
        }

        public void Set(SPListItem item, string value)
        {
            if (!String.IsNullOrWhiteSpace(value))
                field.ValidateParseAndSetValue(item, value);
        }

        public string Get(SPListItem item)
        {
            return item[field.Id] as String;
        }
    }
}
