/*
 * Reads SharePoint list item fields as strings, ids, dates, integers and lookup values, turning
 * SharePoint's stored forms into plain .NET values. The string path resolves a field by static
 * name, reads the item through the field's internal name and branches on field type, parsing
 * lookup and user fields with SPFieldLookupValue or SPFieldUserValue. GetDefaultValue and
 * GetString throw on a missing field, while TryGetString and the date and number helpers swallow
 * errors and return empty, null or zero. Most methods are virtual and call each other through
 * virtual dispatch, so an override changes every path that uses it.
 */
using Microsoft.SharePoint;
using System;
using DALTEDOR.Core;
using System.Linq;
using System.Collections.Generic;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class FieldValueService
    {
        /// <summary>
        /// Creates a new ListService on every access; GetLookupItem uses it once per call.
        /// </summary>
        public ListService ListServiceInst
        {
            get
            {
                return new ListService();
            }
        }
        
        public GetByQueryService GetByQueryServiceInst
        {
            get
            {
                return new GetByQueryService();
            }
        }
        
        
        /// <summary>
        /// Looks the field up by static name and throws when the list has none; the default comes
        /// back as the stored string, unconverted.
        /// </summary>
        public virtual string GetDefaultValue(SPList list, string fieldName)
        {
            SPField field = list.Fields.TryGetFieldByStaticName(fieldName);
            if (field == null)
            {
                string error = string.Format("Error! Field \"{0}\" not found.", fieldName);
                throw new Exception(error);
            }
            return field.DefaultValue;
        }


        public virtual string GetString(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            return GetString(item, fieldName, false);
        }
        /// <summary>
        /// The name is matched as a static name, but the next overload reads the value through the
        /// field's internal name, so the two names may differ. A missing field throws here;
        /// TryGetString returns empty instead.
        /// </summary>
        public virtual string GetString(SPListItem item, string fieldName, bool IsGetLookupIdIfLookupField)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            string value = string.Empty;
            SPField field = item.Fields.TryGetFieldByStaticName(fieldName);
            if (field != null)
            {
                value = GetString(item, field, IsGetLookupIdIfLookupField);
            }
            else
            {
                string error = string.Format("Error! Field \"{0}\" not found.", fieldName);
                throw new Exception(error);
            }
            return value;
        }

        public virtual string GetString(SPListItem item, SPField field, bool isGetLookupId)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(field, "field");
            CheckHelper.CheckNull(isGetLookupId, "isGetLookupId");
            string value = string.Empty;
            // A null or empty stored value yields an empty string for every field type, before any
            // lookup parsing.
            if (item[field.InternalName] != null && !string.IsNullOrEmpty(item[field.InternalName].ToString()))
            {
                switch (field.Type)
                {
                    // Lookup values are stored as id;#text: for "3;#Sales" the result is "3" when
                    // isGetLookupId is true, otherwise "Sales".
                    case SPFieldType.Lookup:
                        value = GetLookupIdOrValue(item, field.InternalName, isGetLookupId);
                        break;
                    case SPFieldType.User:
                        value = GetUserIdOrValue(item, field.InternalName, isGetLookupId);
                        break;
                    default:
                        value = item[field.InternalName].ToString();//Regular value
                        break;
                }

            }
            return value;
        }

        protected virtual string GetUserIdOrValue(SPListItem item, string fieldName, bool isGetUserId)
        {
            CheckHelper.CheckNull(item, "item");
            string value = string.Empty;
            // User values use the same id;#name form, parsed against the item's web: for
            // "7;#Reviewer" the display text "Reviewer" is taken first and replaced by "7" only
            // when isGetUserId is true.
            SPFieldUserValue fieldUserValue = new SPFieldUserValue(item.Web, item[fieldName].ToString());
            value = fieldUserValue.LookupValue;
            if (isGetUserId)
            {
                value = fieldUserValue.LookupId.ToString();
            }
            return value;
        }

        protected virtual string GetLookupIdOrValue(SPListItem item, string fieldName, bool isGetLookupId)
        {
            CheckHelper.CheckNull(item, "item");
            string value = string.Empty;
            if (isGetLookupId)
            {
                value = GetLookupId(item, fieldName).ToString();
            }
            else
            {
                value = GetLookupValue(item, fieldName);
            }
            return value;
        }

        public virtual int GetLookupId(string lookupFieldValue)
        {
            CheckHelper.CheckNull(lookupFieldValue, "lookupFieldValue");
            return new SPFieldLookupValue(lookupFieldValue).LookupId;
        }

        /// <summary>
        /// Returns 0 when the stored value is null or empty, so 0 means no lookup; other values are
        /// parsed by the string overload.
        /// </summary>
        public virtual int GetLookupId(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            int lookupId = 0;
            object lookupFieldValue = item[fieldName];
            if (lookupFieldValue != null && !string.IsNullOrEmpty(lookupFieldValue.ToString()))
            {
                lookupId = GetLookupId(lookupFieldValue.ToString());
            }
            return lookupId;
        }

        public virtual string GetLookupValue(string lookupFieldValue)
        {
            CheckHelper.CheckNull(lookupFieldValue, "lookupFieldValue");
            return new SPFieldLookupValue(lookupFieldValue).LookupValue;
        }

        /// <summary>
        /// Mirrors GetLookupId but returns an empty string when nothing is stored.
        /// </summary>
        public virtual string GetLookupValue(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            string lookupValue = string.Empty;
            object lookupFieldValue = item[fieldName];
            if (lookupFieldValue != null && !string.IsNullOrEmpty(lookupFieldValue.ToString()))
            {
                lookupValue = GetLookupValue(lookupFieldValue.ToString());
            }
            return lookupValue;
        }

        /// <summary>
        /// Parses the id from the item's lookup value and fetches that item from the list found by
        /// relative URL in loopkupListWeb. Returns null for an empty lookup; GetItemById raises an
        /// error when no item has the id.
        /// </summary>
        public virtual SPListItem GetLookupItem(SPListItem item, SPWeb loopkupListWeb, string lookupListUrl, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(lookupListUrl, "lookupListUrl");
            SPListItem lookupItem = null;
            object lookupFieldValue = item[fieldName];
            if (lookupFieldValue != null && !string.IsNullOrEmpty(lookupFieldValue.ToString()))
            {
                int id = GetLookupId(lookupFieldValue.ToString());
                SPList list = ListServiceInst.GetByRelativeUrl(loopkupListWeb, lookupListUrl);
                lookupItem = list.GetItemById(id);
            }
            return lookupItem;
        }

        public DateTime? GetDateTime(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            DateTime? dt;
            try
            {
                // Any value that is not a DateTime gives null, and the catch turns indexer errors,
                // such as an unknown field name, into null as well.
                dt = item[fieldName] is DateTime ? (DateTime?)item[fieldName] : null;
            }
            catch
            {
                dt = null;
            }
            return dt;
        }

        public int GetInt(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            int result = 0;
            try
            {
                // Convert.ToInt32 maps null to 0 and rounds fractions to even, so 2.5 becomes 2
                // and 3.5 becomes 4; text like "abc" or out-of-range numbers throw, are swallowed,
                // and leave 0.
                result = Convert.ToInt32(item[fieldName]);
            }
            catch
            {
            }
            return result;
        }

        public virtual string TryGetString(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            string value = string.Empty;
            try
            {
                // Uses the three-argument GetString so a missing field returns empty instead of
                // throwing; lookup fields give their text, not the id.
                value = GetString(item, fieldName, false);
            }
            catch (Exception)
            {
            }
            return value;
        }

        public DateTime? GetDateTime(SPItemEventDataCollection afterProperties, string fieldName)
        {
            CheckHelper.CheckNull(afterProperties, "afterProperties");
            CheckHelper.CheckNull(fieldName, "fieldName");
            DateTime? dt;
            try
            {
                // AfterProperties usually hold submitted strings, so non-empty text is parsed with
                // Convert.ToDateTime under the current culture; a missing key makes ToString
                // throw, and that or unparseable text ends in the catch with null.
                if (!string.IsNullOrEmpty(afterProperties[fieldName].ToString()))
                {
                    dt = Convert.ToDateTime(afterProperties[fieldName].ToString());
                }
                else
                {
                    dt = afterProperties[fieldName] is DateTime ? (DateTime?)afterProperties[fieldName] : null;
                }
            }
            catch
            {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// Multi-value lookups are stored as "1;#North;#2;#South", which yields the list North,
        /// South; the ids are dropped.
        /// </summary>
        public virtual List<string> GetMultiLookupValueList(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldLookupValueCollection lookupValueCollection = GetLookupValueCollection(item, fieldName);
            List<string> lookupValueList = new List<string>();
            foreach (SPFieldLookupValue lookupValue in lookupValueCollection)
            {
                lookupValueList.Add(lookupValue.LookupValue);
            }
            return lookupValueList;
        }

        protected virtual SPFieldLookupValueCollection GetLookupValueCollection(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldLookupValueCollection lookupValueCollection = new SPFieldLookupValueCollection();
            // With no stored value an empty collection is returned, so callers get an empty list
            // rather than null.
            if (item[fieldName] != null)
            {
                lookupValueCollection = new SPFieldLookupValueCollection(item[fieldName].ToString());
            }
            return lookupValueCollection;
        }

    }
}
