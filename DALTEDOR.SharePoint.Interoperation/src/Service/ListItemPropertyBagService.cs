/*
 * Reads and writes string entries in a list item's property bag, either on a plain item or on the
 * item of an event receiver; only the event-receiver write also saves the item.
 */
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class ListItemPropertyBagService
    {
        /// <summary>
        /// Добавление записи в пропертибаг элемента
        /// </summary>
        public void Add(SPListItem item, string propName, string propValue)
        {
            // Nothing here saves the item, so the caller must update it for the value to persist.
            if (item.Properties[propName] == null)
            {
                item.Properties.Add(propName, propValue);
            }
            else
            {
                item.Properties[propName] = propValue;
            }
        }

        /// <summary>
        /// Добавление записи в пропертибаг элемента (переопределённый метод для события элемента)
        /// </summary>
        public void AddToItemEventEventProperties(SPItemEventProperties properties, string key, string value)
        {
            using (new DisabledItemEventsScope())
            {
                if (properties.ListItem.Properties[key] == null)
                {
                    properties.ListItem.Properties.Add(key, value);
                }
                else
                {
                    properties.ListItem.Properties[key] = value;
                }
                // SystemUpdate(false) saves without changing the Modified and Editor values and
                // without creating a new version.
                properties.ListItem.SystemUpdate(false);
            }         
        }

        /// <summary>
        /// Получить запись из пропертибага (переопределённый метод для события элемента)
        /// </summary>
        public string GetFromItemEventEventProperties(SPItemEventProperties properties, string key)
        {
            // A missing key yields an empty string rather than null.
            return properties.ListItem.Properties[key] == null ? String.Empty : properties.ListItem.Properties[key].ToString();
        }
    }
}
