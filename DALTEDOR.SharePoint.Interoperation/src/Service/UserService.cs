/*
 * Resolves SharePoint users from user field values held in list items, in event-receiver
 * properties or in raw "id;#name" strings, and finds the items that refer to a given user.
 * Single-user readers build an SPFieldUserValue from the field text and take its User. Multi-user
 * readers build an SPFieldUserValueCollection and take the User of each entry. For event
 * properties, the value comes from AfterProperties or from the stored item, chosen by the kind of
 * event or by which of the two has a value. The helper services are created again on every
 * property access, so no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class UserService
    {
        public EventReceiverService EventReceiverServiceInst
        {
            get
            {
                return new EventReceiverService();
            }
        }

        public ListItemService ListItemServiceInst
        {
            get
            {
                return new ListItemService();
            }
        }

        public FieldValueService FieldValueServiceInst
        {
            get
            {
                return new FieldValueService();
            }
        }

        /// <summary>
        /// Returns the user's ID as text, or an empty string when no user can be resolved.
        /// </summary>
        public virtual string GetIdByUserFieldString(SPWeb web, string fieldValue)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(fieldValue, "fieldValue");
            SPUser user = Get(web, fieldValue);
            if (user != null)
            {
                return user.ID.ToString();
            }
            return string.Empty;
        }

        public virtual SPUser Get(SPWeb web, string fieldValue)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(fieldValue, "fieldValue");
            SPUser user = null;
            // An empty string gives null without parsing.
            if (!string.IsNullOrEmpty(fieldValue))
            {
                SPFieldUserValue fieldUserValueByUserString = new SPFieldUserValue(web, fieldValue);
                if (fieldUserValueByUserString != null)
                {
                    user = fieldUserValueByUserString.User;
                }
            }
            return user;
        }

        public virtual SPUser Get(SPItemEventProperties properties, string fieldName)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPUser user = null;
            try
            {
                // Any exception while reading or resolving the value is caught, and null is
                // returned.
                var fieldUserValue = GetFieldUserValue(properties, fieldName);
                if (fieldUserValue != null)
                {
                    string tempId =  fieldUserValue.LookupId.ToString();
                    string tempValue =  fieldUserValue.LookupValue;
                    // The ID is resolved against the site users, not against the web's users.
                    user = properties.Web.SiteUsers.GetByID(fieldUserValue.LookupId);
                }          
            }
            catch
            {
            }
            return user;
        }

        protected virtual SPFieldUserValue GetFieldUserValue(SPItemEventProperties properties, string fieldName)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldUserValue fieldUserValue = null;
            // For synchronous events the value comes from AfterProperties; for other events it
            // comes from the stored item.
            if (EventReceiverServiceInst.IsSyncEvent(properties))
            {
                if (properties.AfterProperties[fieldName] != null)
                {
                    fieldUserValue = new SPFieldUserValue(properties.Web, properties.AfterProperties[fieldName].ToString());
                }
            }
            else
            {
                if (properties.ListItem[fieldName] != null)
                {
                    fieldUserValue = new SPFieldUserValue(properties.Web, properties.ListItem[fieldName].ToString());
                }            
            }
            return fieldUserValue;
        }

        public virtual SPUser GetByUserId(SPItemEventProperties properties, string userId)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(userId, "userId");
            SPUser user = null;
            int id = FieldValueServiceInst.GetLookupId(userId);
            // A negative parsed ID gives null instead of a lookup.
            user = GetByUserId(properties, id);
            return user;

        }

        public virtual SPUser GetByUserId(SPItemEventProperties properties, int userId)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(userId, "userId");
            SPUser user = null;
            if (userId >= 0)
            {
                user = Get(properties.Web, userId);
            }
            return user;

        }

        public virtual SPUser Get(SPWeb web, int id)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(id, "id");
            // AllUsers is searched, so a user who only appears in the web's user list is also
            // found.
            return web.AllUsers.GetByID(id);
        }

        public virtual string GetName(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            string userName = string.Empty;
            SPUser user = Get(item, fieldName);
            if (user != null)
            {
                userName = user.Name;
            }
            return userName;
        }

        public virtual SPUser Get(SPListItem item, string fieldInternalName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldInternalName, "fieldName");
            SPUser user = null;
            try
            {
                // Null is returned when the field is not a user field; any exception, such as an
                // empty field value, is caught, and null is returned.
                SPFieldUser field = item.Fields.GetFieldByInternalName(fieldInternalName) as SPFieldUser;
                if (field != null)
                {
                    SPFieldUserValue uservalue = field.GetFieldValue(item[fieldInternalName].ToString()) as SPFieldUserValue;
                    if (uservalue != null)
                    {
                        user = uservalue.User;
                    }
                }
            }
            catch
            {
            }
            return user;
        }

        public virtual List<SPUser> GetList(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldUserValueCollection fieldValueCollection = GetUserValueCollection(item,fieldName);
            List<SPUser> userList = new List<SPUser>();
            foreach (SPFieldUserValue fieldValue in fieldValueCollection)
            {
                // An entry that is a group has no User, so the list can contain null entries.
                userList.Add(fieldValue.User);
            }
            return userList;
        }

        public virtual SPFieldUserValueCollection GetUserValueCollection(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldUserValueCollection userVaueCollection = new SPFieldUserValueCollection();
            if (item[fieldName] != null)
            {
                // When the field is empty, the empty collection created above is returned.
                userVaueCollection = new SPFieldUserValueCollection(item.Web, item[fieldName].ToString());
            }
            return userVaueCollection;
        }

        public virtual List<SPUser> GetList(SPItemEventProperties properties, string fieldName)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldUserValueCollection fieldValueCollection = GetUserValueCollection(properties, fieldName);
            List<SPUser> userList = new List<SPUser>();
            foreach (SPFieldUserValue fieldValue in fieldValueCollection)
            {
                userList.Add(fieldValue.User);
            }
            return userList;
        }

        public virtual SPFieldUserValueCollection GetUserValueCollection(SPItemEventProperties properties, string fieldName)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPFieldUserValueCollection userVaueCollection = new SPFieldUserValueCollection();
            //edit form or new form
            if (properties.AfterProperties[fieldName] != null)
            {
                userVaueCollection = new SPFieldUserValueCollection(properties.Web, properties.AfterProperties[fieldName].ToString());
            }
            else //list view
            {
                if (properties.ListItem[fieldName] != null)
                {
                    userVaueCollection = new SPFieldUserValueCollection(properties.Web, properties.ListItem[fieldName].ToString());
                }
            }
            return userVaueCollection;
        }

        public virtual bool IsUserUsedInList(SPList list, string fieldName, SPUser user)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(user, "user");
            List<SPListItem> itemList = GetItemListByUser(list, fieldName, user);
            if (itemList.Count > 0)
            {
                return true;
            }
            return false;
        }

        public virtual List<SPListItem> GetItemListByUser(SPList list, string fieldName, SPUser user)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(user, "user");
            SPQuery query = CreateQueryByUser(fieldName, user);
            return list.GetItems(query).Cast<SPListItem>().ToList();
        }

        protected virtual SPQuery CreateQueryByUser(string fieldName, SPUser user)
        {
            CheckHelper.CheckNull(user, "user");
            CheckHelper.CheckNull(fieldName, "fieldName");
            SPQuery query = new SPQuery();
            // The user is matched by display name, XML-escaped, so different users with the same
            // name match the same items.
            query.Query = string.Format("<Where><Eq><FieldRef Name='{0}' /><Value Type='User'>{1}</Value></Eq></Where>", fieldName, System.Security.SecurityElement.Escape(user.Name));
            query.ViewAttributes = "Scope=\"RecursiveAll\"";
            return query;
        }

        public IEnumerable<SPUser> ExtractUsers(SPWeb web, SPFieldUserValue userValue)
        {
            if (userValue.User != null)
                return new[] { userValue.User };
            // An entry without a User is treated as a site group, and its members are returned
            // instead.
            return web.SiteGroups.GetByID(userValue.LookupId).Users.Cast<SPUser>();
        }

        public IEnumerable<SPUser> ExtractUsers(SPWeb web, SPFieldUserValueCollection userValueCollection)
        {
            // The set compares users by ID, so a user listed directly and also through a group, or
            // in two groups, appears once.
            HashSet<SPUser> userSet = new HashSet<SPUser>(new CustomizedComparer<SPUser>((u1, u2) => u1.ID == u2.ID, u => u.ID.GetHashCode()));
            foreach (SPFieldUserValue userValue in userValueCollection)
            {
                userSet.AddRange(ExtractUsers(web, userValue));
            }
            return userSet;
        }

    }
}
