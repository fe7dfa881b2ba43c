/*
 * Adds "old value" placeholders for item event receivers built on the event receiver template
 * service. When constructed with event properties, the base constructor runs first, and then one
 * substitution is added per visible field that can appear in an edit form. Each key is "{ITEM:" +
 * upper-cased internal name + ":OLD}", e.g. "{ITEM:TITLE:OLD}" for Title. The value is the list
 * item's stored value passed through the base's ConvertSubstitutionValue and HTML-encoded. It is
 * an empty string when there is no item or no value, or when the event is ItemAdded.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using System.Collections.Generic;
using DALTEDOR.AB.Common.Util;


namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseSyncERTemplateService : BaseEventReceiverTemplateService
    {
        public BaseSyncERTemplateService(){
        }
        public BaseSyncERTemplateService(SPItemEventProperties properties) : base(properties)
        {
            CheckHelper.CheckNull(properties, "properties");
            AddOldValueColumnListSubstitution(properties);
        }
        public virtual void AddOldValueColumnListSubstitution(SPItemEventProperties properties)
        {
            CheckHelper.CheckNull(properties, "properties");
            SPList list = properties.List;
            SPFieldCollection fieldCollection = list.Fields;
            foreach (SPField field in fieldCollection)
            {
                AddOldValueColumnSubstitution(properties, field);
            }
        }
        private void AddOldValueColumnSubstitution(SPItemEventProperties properties, SPField field)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(field, "field");
            // Errors are swallowed per field, so a field that fails to convert or be added is
            // skipped while the remaining fields are still processed.
            try
            {
                if (field != null && !field.Hidden && field.CanBeDisplayedInEditForm)
                {
                    String key = "{ITEM:" + field.InternalName.ToUpper() + ":OLD}";
                    // ItemAdded is excluded from reading a previous value; like a missing item or
                    // value, it takes the empty-string branch, so the key still exists for every
                    // qualifying field.
                    if (properties.ListItem != null && properties.ListItem[field.InternalName] != null && properties.EventType != SPEventReceiverType.ItemAdded)
                    {
                        String stringBeforeConvert = properties.ListItem[field.InternalName].ToString();
                        String value = ConvertSubstitutionValue(field, stringBeforeConvert);
                       
                        SubstitutionDictionary.Add(key, SPHttpUtility.HtmlEncode(value));
                        
                    }
                    else
                    {
                        SubstitutionDictionary.Add(key, String.Empty);
                    }
                }
            }
            catch
            { }
        }
       
    }
}
