/*
 * Builds a table of placeholder-to-text substitutions describing a SharePoint list item and its
 * web, then applies it to a text template held in a StringBuilder. The constructors chain. The
 * parameterless one adds {DATE} and {TIME}. The item constructor adds the web URL and link,
 * creator, display URL, item link, editor, and one {ITEM:NAME} entry per visible edit-form column.
 * The two-argument overloads add {USER_COMMENT} or {RECIPIENT_NAME} last. Process replaces every
 * key in the template; ProcessPersonalData does the same with a second table that nothing here
 * fills. Field values pass through ConvertSubstitutionValue, which turns user ids into names and
 * reformats ISO 8601 dates.
 */
using System;
using System.Text;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;
using Microsoft.SharePoint.Utilities;
using System.Collections.Specialized;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseTemplateService
    {
        /// <summary>
        /// StringDictionary is case-insensitive and stores keys in lowercase, so adding a key that
        /// differs only in case from an existing one throws, and enumerated keys come back
        /// lowercased.
        /// </summary>
        public StringDictionary SubstitutionDictionary { get; set; }
        public StringDictionary PersonalSubstitutionDictionary { get; set; }

        public BaseTemplateService()
        {
            SubstitutionDictionary = new StringDictionary();
            PersonalSubstitutionDictionary = new StringDictionary();

            // Both values are taken from the server clock when the service is constructed, not
            // when Process runs.
            SubstitutionDictionary.Add("{DATE}", DateTime.Now.ToShortDateString());
            SubstitutionDictionary.Add("{TIME}", DateTime.Now.ToLocalTime().ToShortTimeString());            
        }

        /// <summary>
        /// The add methods are virtual and are called from here, so a subclass override runs before
        /// the subclass's own constructor body.
        /// </summary>
        public BaseTemplateService(SPListItem item)
            : this()
        {            
            CheckHelper.CheckNull(item, "item");
            
            AddBaseSubstitution(item);

            AddDisplayUrlSubstitution("{ITEM_URL}", item);
            AddItemLinkSubstitution("{ITEM_LINK}", item);
            AddEditorSubstitution("{EDITOR_NAME}", item);            
            AddColumnListSubstitution(item);
        }

        public BaseTemplateService(SPListItem item, string userComment)
            : this(item)
        {
            CheckHelper.CheckNull(userComment, "userComment");
            SubstitutionDictionary.Add("{USER_COMMENT}", userComment);
        }

        public BaseTemplateService(SPListItem item, SPUser userTo)
            : this(item)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(userTo, "userTo");

            SubstitutionDictionary.Add("{RECIPIENT_NAME}", userTo.Name);
        }

        #region AddSubstitution

        protected void AddBaseSubstitution(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");
            
            // {WEB_URL} is the raw URL, while {WEB_LINK} is an HTML anchor with the URL and title
            // encoded.
            SubstitutionDictionary.Add("{WEB_URL}", item.Web.Url);
            AddWebLinkSubstitution("{WEB_LINK}", item.Web);
            AddCreatorSubstitution("{CREATOR_NAME}", item);            
        }

        public virtual void AddWebLinkSubstitution(string substitution, SPWeb web)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(web, "web");

            // For a web titled A & B the link text becomes A &amp; B, and the URL is encoded the
            // same way for the href attribute.
            string webLink = string.Format("<a href=\"{0}\">{1}</a>", SPHttpUtility.HtmlEncode(web.Url), SPHttpUtility.HtmlEncode(web.Title));
            SubstitutionDictionary.Add(substitution, webLink);
        }

        public virtual void AddItemLinkSubstitution(string substitution, SPListItem item)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(item, "item");

            string displayFormUrl = ListItemService.GetDisplayFormUrl(item);
            string itemLink = string.Format("<a href=\"{0}\">{1}</a>", SPHttpUtility.HtmlEncode(displayFormUrl), SPHttpUtility.HtmlEncode(item.Title));
            SubstitutionDictionary.Add(substitution, itemLink);
        }

        /// <summary>
        /// The URL is stored without HTML encoding, unlike the link variants.
        /// </summary>
        public virtual void AddDisplayUrlSubstitution(string substitution, SPListItem item)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(item, "item");

            string displayFormUrl = ListItemService.GetDisplayFormUrl(item);
            SubstitutionDictionary.Add(substitution, displayFormUrl);
        }

        public virtual void AddCreatorSubstitution(string substitution, SPListItem item)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(item, "item");

            // The item must have an Author value, since the text from its ToString is what
            // UserService.Get resolves.
            SPUser user = UserService.Get(item.Web, item["Author"].ToString());
            AddUserSubstitution(substitution, user);
        }

        public virtual void AddEditorSubstitution(string substitution, SPListItem item)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(item, "item");

            SPUser user = UserService.Get(item.Web, item["Editor"].ToString());
            AddUserSubstitution(substitution, user);
        }

        protected void AddUserSubstitution(string substitution, SPUser user)
        {
            CheckHelper.CheckNull(substitution, "substitution");

            // A null user yields Unknown, so the placeholder is still filled.
            string userName = "Unknown";
            if (user != null)
            {
                userName = user.Name;
            }
            
            SubstitutionDictionary.Add(substitution, userName);
        }

        #endregion

        #region Process
        	
        /// <summary>
        /// Replaces text in place in the given builder and returns its content, so the caller's
        /// StringBuilder is changed too. Keys are upper-cased because StringDictionary returns them
        /// in lowercase. Templates must therefore write placeholders in upper case: a stored
        /// {item:title} key matches {ITEM:TITLE} once upper-cased.
        /// </summary>
        public virtual string Process(StringBuilder source)
        {
            CheckHelper.CheckNull(source, "source");

            foreach (string key in SubstitutionDictionary.Keys)
            {
                source.Replace(key.ToUpper(), SubstitutionDictionary[key]);
            }

            return source.ToString();
        }

        /// <summary>
        /// Same as Process but for PersonalSubstitutionDictionary; calling both on one builder
        /// applies both tables.
        /// </summary>
        public virtual string ProcessPersonalData(StringBuilder source)
        {
            CheckHelper.CheckNull(source, "source");

            foreach (string key in PersonalSubstitutionDictionary.Keys)
            {
                source.Replace(key.ToUpper(), PersonalSubstitutionDictionary[key]);
            }

            return source.ToString();
        }

        #endregion

        #region GetValue

        /// <summary>
        /// Only User and DateTime fields are converted; text for every other field type is returned
        /// as given.
        /// </summary>
        protected string ConvertSubstitutionValue(SPField field, string sourceValue)
        {
            CheckHelper.CheckNull(field, "field");
            CheckHelper.CheckNull(sourceValue, "sourceValue");

            string result = sourceValue;
            if (field.Type == SPFieldType.User)
            {
                result = ConvertSubstitutionUserValue(field, sourceValue);
            }
            else if (field.Type == SPFieldType.DateTime)
            {
                result = ConvertSubstitutionDateTimeValue(field, sourceValue);
            }

            return result;
        }

        private string ConvertSubstitutionUserValue(SPField field, string sourceValue)
        {
            CheckHelper.CheckNull(field, "field");
            CheckHelper.CheckNull(sourceValue, "sourceValue");

            string result = sourceValue;

            SPFieldUser fieldUser = field as SPFieldUser;
            // Multi-value user fields keep their raw text. A single value is parsed to a lookup
            // id, and if that id is zero or more and names a known user, it is replaced by that
            // user's display name.
            if (!fieldUser.AllowMultipleValues)
            {
                int id = ListItemService.GetLookupId(sourceValue);
                if (id >= 0)
                {
                    SPUser user = UserService.Get(field.ParentList.ParentWeb, id);
                    if (user != null)
                    {
                        result = user.Name;
                    }
                }
            }

            return result;
        }

        private string ConvertSubstitutionDateTimeValue(SPField field, string sourceValue)
        {
            CheckHelper.CheckNull(field, "field");
            CheckHelper.CheckNull(sourceValue, "sourceValue");

            string result = sourceValue;

            if (!string.IsNullOrEmpty(sourceValue))
            {
                try
                {
                    // Valid ISO 8601 text is reformatted as yyyy-MM-dd HH:mm:ss; text that does
                    // not parse is kept unchanged by the empty catch.
                    result = SPUtility.CreateDateTimeFromISO8601DateTimeString(sourceValue).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    //pass
                }
            }

            return result;
        }

        #endregion

        #region Base Column Substitution

        /// <summary>
        /// Each visible field that can be shown in the edit form gets an {ITEM:INTERNALNAME} key
        /// with an HTML-encoded value. An exception for one column, such as a duplicate key, only
        /// skips that column.
        /// </summary>
        public virtual void AddColumnListSubstitution(SPListItem listItem)
        {
            CheckHelper.CheckNull(listItem, "listItem");

            SPList list = listItem.ParentList;
            SPFieldCollection columnList = list.Fields;
            
            foreach (SPField column in columnList)
            {
                try
                {
                    if (column != null && !column.Hidden && column.CanBeDisplayedInEditForm)
                    {
                        string key = "{ITEM:" + column.InternalName.ToUpper() + "}";
                        string value = GetFieldValue(listItem, column);

                        SubstitutionDictionary.Add(key, SPHttpUtility.HtmlEncode(value));
                    }
                }
                catch
                {
                    //pass
                }
            }
        }

        protected virtual string GetFieldValue(SPListItem listItem, SPField field)
        {
            CheckHelper.CheckNull(listItem, "listItem");
            CheckHelper.CheckNull(field, "field");

            string currentValue = string.Empty;
            // A missing value becomes the empty string so the null check in
            // ConvertSubstitutionValue passes.
            if (listItem[field.InternalName] != null)
            {
                currentValue = listItem[field.InternalName].ToString();
            }

            string value = ConvertSubstitutionValue(field, currentValue);            

            return value;
        }

        #endregion

        #region Service

        /// <summary>
        /// Each access creates a new service instance, so no state is shared between calls.
        /// </summary>
        public BaseListItemService ListItemService
        {
            get
            {
                return new BaseListItemService();
            }
        }

        public BaseUserService UserService
        {
            get
            {
                return new BaseUserService();
            }
        }

        #endregion
    }
}
