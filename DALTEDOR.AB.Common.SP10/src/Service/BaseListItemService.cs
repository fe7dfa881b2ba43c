/*
 * Builds form URLs for SharePoint list items and reads lookup field values. Overloads that take an
 * item read its parent list and ID and forward to the list-based overloads. Those all end in
 * GetRelativeFomUrl, which appends "?ID=" and the item ID to the list's default edit or display
 * form path. The absolute variants then pass that path to the site's MakeFullUrl. The lookup
 * helpers parse raw stored values: GetLookupId takes the number before the first semicolon, and
 * GetMultiLookupValueList turns a multi-value lookup into its display texts.
 */
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;
using System;
using System.Linq;
using System.Collections.Generic;

namespace  DALTEDOR.AB.Common.SP10.Service
{
    public class BaseListItemService
    {
        public virtual string GetEditFormUrl(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");
            return GetEditFormUrl(item.ParentList, item.ID);
        }
        public virtual string GetEditFormUrl(SPList list, int itemId)
        {
            CheckHelper.CheckNull(list, "list");
           CheckHelper.CheckNull(itemId, "itemId");
            string result = GetRelativeEditFomUrl(list, itemId);
            // The form path is server-relative, so MakeFullUrl on the list's own site collection
            // adds scheme and host to make an absolute link.
            return list.ParentWeb.Site.MakeFullUrl(result);
        }
        public virtual string GetRelativeEditFomUrl(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");
            return GetRelativeEditFomUrl(item.ParentList, item.ID);
        }
        public virtual string GetRelativeDisplayFomUrl(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");
            return GetRelativeDisplayFomUrl(item.ParentList, item.ID);
        }
       public virtual string GetRelativeEditFomUrl(SPList list, int itemId)
       {
           CheckHelper.CheckNull(list, "list");
           CheckHelper.CheckNull(itemId, "itemId");
           return GetRelativeFomUrl(list.DefaultEditFormUrl, itemId);
        }
       public virtual string GetRelativeDisplayFomUrl(SPList list, int itemId)
       {
           CheckHelper.CheckNull(list, "list");
           CheckHelper.CheckNull(itemId, "itemId");
           return GetRelativeFomUrl(list.DefaultDisplayFormUrl, itemId);
       }
        public virtual string GetRelativeFomUrl(string relativeUrl, int itemId)
        {
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            CheckHelper.CheckNull(itemId, "itemId");
            // For example, a form path /Lists/Tasks/EditForm.aspx and ID 7 give
            // /Lists/Tasks/EditForm.aspx?ID=7.
            return 
                String.Format(relativeUrl + "?ID={0}", itemId);
        }
        public virtual string GetDisplayFormUrl(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");
            // The site collection for the absolute URL comes from item.Web here, whereas the
            // edit-form variant takes it from the list's ParentWeb.
            return GetDisplayFormUrl(item.Web, item.ParentList, item.ID);
        }
        public virtual string GetDisplayFormUrl(SPWeb web, SPList list, int itemId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(itemId, "itemId");
            string result = GetRelativeFomUrl(list.DefaultDisplayFormUrl, itemId);
            return web.Site.MakeFullUrl(result);
        }

        public virtual int GetLookupId(String lookupFieldValue)
        {
            CheckHelper.CheckNull(lookupFieldValue, "lookupFieldValue");
            String result = lookupFieldValue;
            // Lookup values are stored as "ID;#Text": "12;#Alpha" is cut to "12" and parsed as 12,
            // while a bare "12" is parsed as is.
            if (lookupFieldValue.Contains(';'))
            {
                result = lookupFieldValue.Split(';')[0];
            }
            int id;
            if (int.TryParse(result, out id))
            {
                return id;
            }
            // Returns -1 when the leading part is not an integer, e.g. for an empty string or
            // "abc;#x".
            return -1;
        }
        public virtual List<String> GetMultiLookupValueList(SPListItem item, String fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldLookupValueCollection collection = GetLookupValueCollection(item, fieldName);
            List<String> result = new List<String>();
            foreach (SPFieldLookupValue value in collection)
            {
                // Only the display text of each lookup is kept; the IDs are dropped, and the order
                // follows the stored value.
                result.Add(value.LookupValue);
            }
            return result;
        }
        protected virtual SPFieldLookupValueCollection GetLookupValueCollection(SPListItem item, String fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldLookupValueCollection result = new SPFieldLookupValueCollection();
            // An empty field yields an empty collection instead of parsing null, so callers can
            // always enumerate the result.
            if (item[fieldName] != null)
            {
                result = new SPFieldLookupValueCollection(item[fieldName].ToString());
            }
            return result;
        }
    }
}
