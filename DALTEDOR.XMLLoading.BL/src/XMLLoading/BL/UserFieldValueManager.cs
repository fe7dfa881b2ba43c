/*
 * Reads and writes a person field. Writing resolves a login through the web, and reading returns
 * the stored user's login name in lowercase, which SyncManager uses for key matching.
 */
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.XMLLoading.BL
{
    public class UserFieldValueManager : IFieldManager
    {
        SPSite site;
        SPWeb web;
        SPList list;
        SPFieldUser field;

        public UserFieldValueManager(SPSite site, SPWeb web, SPList list, SPFieldUser field)
        {
            this.site = site;
            this.web = web;
            this.list = list;
            this.field = field;
        }

        public void Set(SPListItem item, string value)
        {
            // A blank value leaves the current user in place and does not clear the field.
            if (!String.IsNullOrWhiteSpace(value))
            {
                // EnsureUser resolves the login and adds the user to the web if needed. An
                // unresolvable login throws, and UpdateItem reports that as an error on the row.
                item[field.Id] = web.EnsureUser(value);
            }
        }

        public string Get(SPListItem item)
        {
            object rawValue = item[field.Id];
            if (rawValue == null)
            {
                // Empty field gives an empty string, matching the empty string a blank source key
                // produces.
                return String.Empty;
            }
            // Parses the stored string through the field definition into a user value.
            SPFieldUserValue fieldValue = (SPFieldUserValue)field.GetFieldValue(rawValue.ToString());
            return fieldValue.User.LoginName.ToLower();
        }
    }
}
