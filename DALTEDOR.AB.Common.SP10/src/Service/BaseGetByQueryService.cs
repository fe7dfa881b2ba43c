/*
 * Builds CAML queries that compare one field with a value and runs them against SharePoint lists.
 * BaseQueryService creates the equal and not-equal queries. BaseGetByQueryService resolves a list
 * from a web URL, a web or a list object, each overload passing down to the next. The last
 * overload calls the virtual CreateQueryByField, which a subclass can override to change the
 * comparison. Every query uses RecursiveAll scope, so items in subfolders are found too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseQueryService
    {
        /// <summary>
        /// Only the value is XML-escaped with SecurityElement.Escape; the field name and type go
        /// into the CAML as given. No OrderBy is added, so results come in the list's default
        /// order.
        /// </summary>
        protected virtual SPQuery CreateNeqQueryByField(string fieldName, string fieldType, string matchValue)
        {
            CheckHelper.CheckNull(matchValue, "matchValue");
            CheckHelper.CheckNull(fieldName, "fieldName");          

            SPQuery itemQuery = new SPQuery();
            itemQuery.Query = string.Format("<Where><Neq><FieldRef Name='{0}' /><Value Type='{1}'>{2}</Value></Neq></Where>", fieldName,
                    fieldType, SecurityElement.Escape(matchValue));
            itemQuery.ViewAttributes = "Scope=\"RecursiveAll\"";

            return itemQuery;
        }

        protected virtual SPQuery CreateEqQueryByField(string fieldName, string fieldType, string matchValue)
        {
            CheckHelper.CheckNull(matchValue, "matchValue");
            CheckHelper.CheckNull(fieldName, "fieldName");            

            SPQuery itemQuery = new SPQuery();
            // Matches are sorted by Title ascending. For example, field ID, type Counter and value
            // 42 give an Eq on FieldRef ID with a Counter value of 42, which is how
            // GetItemByIdQuery finds an item.
            itemQuery.Query = string.Format("<Where><Eq><FieldRef Name='{0}' /><Value Type='{1}'>{2}</Value></Eq></Where><OrderBy><FieldRef Name='Title' Ascending='True' /></OrderBy>", fieldName,
                    fieldType, SecurityElement.Escape(matchValue));
            itemQuery.ViewAttributes = "Scope=\"RecursiveAll\"";

            return itemQuery;
        }
    }

    public class BaseGetByQueryService:BaseQueryService
    {
        #region Get

        /// <summary>
        /// Returns null for an id of zero or less without querying; otherwise it returns the first
        /// item the ID query yields, or null if there is none. The lookup goes through
        /// CreateQueryByField, so in a subclass that overrides it, that subclass's comparison is
        /// used.
        /// </summary>
        public virtual SPListItem GetItemByIdQuery(string destWebUrl, string listRelativeUrl, int id)
        {
            CheckHelper.CheckNull(destWebUrl, "destWebUrl");
            CheckHelper.CheckNull(id, "id");
            CheckHelper.CheckNull(listRelativeUrl, "relativeUrl");

            SPListItem result = null;
            if (id > 0)
            {
                List<SPListItem> items = GetItemListByQuery(destWebUrl, listRelativeUrl, "ID", "Counter", id.ToString());
                if (items.Count() > 0)
                {
                    result = items.First();
                }
            }

            return result;
        }

        public virtual List<SPListItem> GetItemListByQuery(string webUrl, string relativeUrl, string fieldName, string fieldType, string matchValue)
        {
            CheckHelper.CheckNull(webUrl, "webUrl");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(fieldType, "fieldType");
            CheckHelper.CheckNull(matchValue, "matchValue");

            // The web URL is opened as a new SPSite and SPWeb for this call, and the returned
            // items belong to that web.
            SPSite site = new SPSite(webUrl);
            SPWeb web = site.OpenWeb();
            return GetItemListByQuery(web, relativeUrl, fieldName, fieldType, matchValue);
        }

        public virtual List<SPListItem> GetItemListByQuery(SPWeb web, string relativeUrl, string fieldName, string fieldType, string matchValue)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(fieldType, "fieldType");
            CheckHelper.CheckNull(matchValue, "matchValue");

            // The list is found by its URL relative to the web, through a new BaseListService.
            SPList list = ListService.GetByRelativeUrl(web, relativeUrl);
            return GetItemListByQuery(list, fieldName, fieldType, matchValue);
        }

        public virtual List<SPListItem> GetItemListByQuery(SPList list, string fieldName, string fieldType, string matchValue)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(fieldType, "fieldType");
            CheckHelper.CheckNull(matchValue, "matchValue");

            SPQuery itemQuery = CreateQueryByField(fieldName, fieldType, matchValue);
            SPListItemCollection itemCollection = list.GetItems(itemQuery);
            
            // Copies the collection into a List so callers get a plain, countable set of results.
            return itemCollection.Cast<SPListItem>().ToList();
        }

        protected virtual SPQuery CreateQueryByField(string fieldName, string fieldType, string matchValue)
        {
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(fieldType, "fieldType");
            CheckHelper.CheckNull(matchValue, "matchValue");

            return CreateEqQueryByField(fieldName, fieldType, matchValue);
        }

        #endregion
        
        #region Service

        /// <summary>
        /// Returns a new BaseListService on every access; no state is kept between calls.
        /// </summary>
        public BaseListService ListService
        {
            get
            {
                return new BaseListService();
            }
        }

        #endregion
    }
}
