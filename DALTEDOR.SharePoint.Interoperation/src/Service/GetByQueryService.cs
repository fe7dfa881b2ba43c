/*
 * Finds SharePoint list items by matching a single field, with overloads that start from a site
 * URL, from an open SPWeb plus a list-relative URL, or from an SPList. Each overload narrows its
 * input one step. A URL opens a site and web, and a web plus relative URL resolves to a list
 * through ListService. The list is then queried with an SPQuery built by the inherited query
 * helpers, and the results are copied into a List<SPListItem>. The single-item lookups by title or
 * ID return the first match. Subclasses can change the comparison by overriding
 * CreateQueryByField.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;

using Microsoft.SharePoint;

using DALTEDOR.Core;
using DALTEDOR.SharePoint.Interoperation.Constants;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class GetByQueryService : QueryService
    {
        #region Получение списков по запросу

        /// <summary>
        /// Resolves the list from its relative URL and delegates to the list overload. The title
        /// must be non-null and is asserted non-empty.
        /// </summary>
        public virtual SPListItem GetItemByTitle(SPWeb web, string listRelativeUrl, string title)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(title, "title");
            CheckHelper.CheckNull(listRelativeUrl, "relativeUrl");
            Contract.Assert(!String.IsNullOrEmpty(title));
            SPList list = ListServiceInst.GetByRelativeUrl(web, listRelativeUrl);
            return GetItemByTitle(list, title);
        }

        public virtual SPListItem GetItemByTitle(SPList list, string title)
        {
            CheckHelper.CheckNull(list, "list");
            // Matches the Title field by its internal name as a Text value. When several items
            // share the title, whichever the query returns first wins, and First throws
            // InvalidOperationException when none match.
            FieldData fieldData = new FieldData {FieldName = SPFields.Title.InternalName, FieldType = "Text", FieldValue = title};
            List<SPListItem> items = GetItemsByFieldData(list, fieldData);
            Contract.Assert((items.Count() > 0));
            return items.First();
        }

        public virtual SPListItem GetItemById(string destWebUrl, string listRelativeUrl, int id)
        {
            CheckHelper.CheckNull(destWebUrl, "destWebUrl");
            CheckHelper.CheckNull(id, "id");
            CheckHelper.CheckNull(listRelativeUrl, "relativeUrl");
            Contract.Assert((id > 0));
            // The site and web stay open for the returned item; the caller disposes them via item.Web and item.Web.Site.
            var site = new SPSite(destWebUrl);
            SPWeb web = null;
            try
            {
                web = site.OpenWeb();
                return GetItemById(web, listRelativeUrl, id);
            }
            catch
            {
                // If opening the web or querying fails, both objects are disposed here before the
                // exception is rethrown, so nothing stays open on the error path.
                if (web != null) web.Dispose();
                site.Dispose();
                throw;
            }
        }

        public virtual SPListItem GetItemById(SPWeb web, string listRelativeUrl, int id)
        {
            // The ID is compared as a Counter field using its decimal string form, so 42 becomes
            // "42". With no matching item, First throws.
            FieldData fieldData = new FieldData { FieldName = "ID", FieldType = "Counter", FieldValue = id.ToString() };
            List<SPListItem> items = GetItemsByFieldData(web, listRelativeUrl, fieldData);
            Contract.Assert((items.Count() > 0));
            return items.First();
        }

        public virtual List<SPListItem> GetItemsByLookupId(SPWeb web, string relativeUrl, string fieldName, string lookupId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupId, "lookupId");
            SPList list = ListServiceInst.GetByRelativeUrl(web, relativeUrl);
            return GetItemsByLookupId(list, fieldName, lookupId);
        }

        public virtual List<SPListItem> GetItemsByLookupId(SPList list, string fieldName, string lookupId)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupId, "lookupId");

            // Only name and value are set on the FieldData; the comparison itself comes from
            // CreateEqLookupQuery.
            var query = CreateEqLookupQuery(new FieldData
                                                {
                                                    FieldName = fieldName, 
                                                    FieldValue = lookupId
                                                });
            
            SPListItemCollection items = list.GetItems(query);

            // Copies the collection into a List that callers can count and index.
            return items.Cast<SPListItem>().ToList();
        }

        public virtual List<SPListItem> GetItemsByLookupId(SPList list, string fieldName, string lookupId, string orderByFieldName)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupId, "lookupId");
            CheckHelper.CheckNull(orderByFieldName, "orderByFieldName");

            // Uses the same lookup match as the three-argument overload, with the results ordered
            // through the query by orderByFieldName.
            var query = CreateEqLookupQuery(new FieldData { FieldName = fieldName, FieldValue = lookupId },
                                                orderByFieldName);

            SPListItemCollection items = list.GetItems(query);

            return items.Cast<SPListItem>().ToList();
        }
  
        public virtual List<SPListItem> GetItemsByFieldData(string webUrl, string relativeUrl, FieldData fieldData)
        {
            CheckHelper.CheckNull(webUrl, "webUrl");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            CheckHelper.CheckNull(fieldData, "fieldData");
            // The site and web stay open for the returned items; the caller disposes them via item.Web and item.Web.Site.
            var site = new SPSite(webUrl);
            SPWeb web = null;
            try
            {
                web = site.OpenWeb();
                List<SPListItem> items = GetItemsByFieldData(web, relativeUrl, fieldData);
                // An empty result gives the caller no item.Web to dispose through, so the site and
                // web are released here.
                if (items.Count == 0)
                {
                    web.Dispose();
                    site.Dispose();
                }
                return items;
            }
            catch
            {
                if (web != null) web.Dispose();
                site.Dispose();
                throw;
            }
        }

        public virtual List<SPListItem> GetItemsByFieldData(SPWeb web, string relativeUrl, FieldData fieldData)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            CheckHelper.CheckNull(fieldData, "fieldData");
            SPList list = ListServiceInst.GetByRelativeUrl(web, relativeUrl);
            return GetItemsByFieldData(list, fieldData);
        }

        public virtual List<SPListItem> GetItemsByFieldData(SPList list, FieldData fieldData)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldData, "fieldData");

            // Delegates to the ordered overload, passing string.Empty as the order field name.
            return GetItemsByFieldData(list, fieldData, string.Empty);
        }

        public virtual List<SPListItem> GetItemsByFieldData(SPList list, FieldData fieldData, string orderByFieldName)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldData, "fieldData");
            CheckHelper.CheckNull(orderByFieldName, "orderByFieldName");

            // Every title, ID and field-data lookup in this class ends in this overload. Lookup-ID
            // searches use CreateEqLookupQuery instead.
            var query = CreateEqQuery(fieldData, orderByFieldName);

            return GetItems(list, query);
        }

        public virtual List<SPListItem> GetItemsWithNullField(SPList list, string fieldName)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");

            // Selects items whose field has no value, using the query built by CreateNullQuery.
            var query = CreateNullQuery(fieldName);

            return GetItems(list, query);
        }

        public virtual List<SPListItem> GetItems(SPList list, SPQuery query)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(query, "query");
            // Runs the query once and copies the results; no match yields an empty list, not null.
            SPListItemCollection items = list.GetItems(query);
            return items.Cast<SPListItem>().ToList();
        }

        /// <summary>
        /// Default equality query for one field; GetByNeqQueryService overrides it to compare with
        /// not-equal.
        /// </summary>
        public virtual SPQuery CreateQueryByField(FieldData fieldData)
        {
            CheckHelper.CheckNull(fieldData, "fieldData");

            return CreateEqQuery(fieldData);
        }
        #endregion


        /// <summary>
        /// Each access creates a new ListService instance, so no state is kept between calls.
        /// </summary>
        public ListService ListServiceInst
        {
            get { return new ListService(); }
        }
    }
}
