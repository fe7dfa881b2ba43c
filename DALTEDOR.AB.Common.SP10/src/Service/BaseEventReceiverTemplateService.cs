/*
 * Fills the substitution table of BaseTemplateService from the data of a list item event, so item
 * event receivers can expand templates. The constructors chain: the parameterless base constructor
 * adds {DATE} and {TIME} first, then the web, creator, display URL, item link, editor and column
 * entries are added in that order. The recipient overload adds {RECIPIENT_NAME} last. Column
 * values come from AfterProperties when present and fall back to the stored item. The creator
 * falls back to the current user when the event has no list item.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseEventReceiverTemplateService : BaseTemplateService
    {
        public BaseEventReceiverTemplateService()
            : base()
        {            
        }

        /// <summary>
        /// Every key is added with StringDictionary.Add, which throws on a key already present, so
        /// a subclass override that adds one of these keys a second time makes construction fail.
        /// </summary>
        public BaseEventReceiverTemplateService(SPItemEventProperties properties)
            : this()
        {
            CheckHelper.CheckNull(properties, "properties");
            
            AddBaseSubstitution(properties);

            AddDisplayUrlSubstitution("{ITEM_URL}", properties);            
            AddItemLinkSubstitution("{ITEM_LINK}", properties);            
            // {EDITOR_NAME} is the user raising the event, not the item's Editor field, so it
            // names whoever is making the change even before it is saved.
            AddEditorSubstitution("{EDITOR_NAME}", properties);            
            AddColumnListSubstitution(properties);
        }

        public BaseEventReceiverTemplateService(SPItemEventProperties properties, SPUser userTo)
            : this(properties)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(userTo, "userTo");

            SubstitutionDictionary.Add("{RECIPIENT_NAME}", userTo.Name);
        }

        #region AddSubstitution

        /// <summary>
        /// Counterpart of the list item version in the base class; it reads the web from the event
        /// properties instead of from an item.
        /// </summary>
        protected void AddBaseSubstitution(SPItemEventProperties properties)
        {
            CheckHelper.CheckNull(properties, "properties");
            
            SubstitutionDictionary.Add("{WEB_URL}", properties.Web.Url);
            AddWebLinkSubstitution("{WEB_LINK}", properties.Web);
            AddCreatorSubstitution("{CREATOR_NAME}", properties);
        }

        #endregion

        #region Column Substitution

        /// <summary>
        /// Adds one {ITEM:INTERNALNAME} entry per visible field that can appear in the edit form;
        /// for a field with internal name Title the key is {ITEM:TITLE}. Values are HTML-encoded so
        /// they can go straight into HTML templates.
        /// </summary>
        public virtual void AddColumnListSubstitution(SPItemEventProperties properties)
        {
            CheckHelper.CheckNull(properties, "properties");

            SPList list = properties.List;
            SPFieldCollection columnList = list.Fields;

            foreach (SPField column in columnList)
            {
                // Any exception for one column, such as a key already in the case-insensitive
                // dictionary, is swallowed so the remaining columns are still added.
                try
                {
                    if (column != null && !column.Hidden && column.CanBeDisplayedInEditForm)
                    {
                        string key = "{ITEM:" + column.InternalName.ToUpper() + "}";                        
                        string value = GetFieldValue(properties, column);

                        SubstitutionDictionary.Add(key, SPHttpUtility.HtmlEncode(value));
                    }
                }
                catch
                {
                    //pass
                }
            }
        }

        /// <summary>
        /// Prefers the incoming value in AfterProperties over the stored item, so a changed field
        /// shows its new content. With neither present, the empty string is passed on, which keeps
        /// the null check in ConvertSubstitutionValue from failing.
        /// </summary>
        protected virtual string GetFieldValue(SPItemEventProperties properties, SPField field)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(field, "field");    
            
            string currentValue = string.Empty;
            if (properties.AfterProperties[field.InternalName] != null)
            {
                currentValue = properties.AfterProperties[field.InternalName].ToString();
            }
            else if (properties.ListItem != null && properties.ListItem[field.InternalName] != null)
            {
                currentValue = properties.ListItem[field.InternalName].ToString();
            }

            string value = ConvertSubstitutionValue(field, currentValue); 
            
            return value;
        }

        #endregion

        #region GetValue      

        public virtual void AddItemLinkSubstitution(string substitution, SPItemEventProperties properties)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(properties, "properties");

            AddItemLinkSubstitution(substitution, properties.ListItem);
        }

        public virtual void AddDisplayUrlSubstitution(string substitution, SPItemEventProperties properties)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(properties, "properties");

            AddDisplayUrlSubstitution(substitution, properties.ListItem);
        }

        public virtual void AddCreatorSubstitution(string substitution, SPItemEventProperties properties)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(properties, "properties");

            SPUser user = null;
            
            // With no list item, which the code allows for, the creator is taken to be the user
            // raising the event; otherwise it is read from the item's Author field.
            if (properties.ListItem == null)
            {
                user = UserService.Get(properties.Web, properties.CurrentUserId);
            }
            else
            {
                user = UserService.Get(properties.ListItem, "Author");
            }
            
            AddUserSubstitution(substitution, user);
        }

        public virtual void AddEditorSubstitution(string substitution, SPItemEventProperties properties)
        {
            CheckHelper.CheckNull(substitution, "substitution");
            CheckHelper.CheckNull(properties, "properties");

            SPUser user = UserService.Get(properties.Web, properties.CurrentUserId);
            
            AddUserSubstitution(substitution, user);
        }

        #endregion
    }
}
