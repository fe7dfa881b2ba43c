/*
 * Reads and writes string entries in a SharePoint web's property bag. Single writes add or
 * overwrite the key and then persist both the property bag and the web with unsafe updates
 * switched on around the save. Bulk writes simply loop over single writes. Reads return entries
 * from web.Properties in the order the keys were requested.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.SharePoint;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebPropertyBagService
    {
        /// <summary>
        /// Keys enumerated from a StringDictionary come back lowercased, so the names stored are
        /// lowercase. Each entry triggers its own property-bag and web update.
        /// </summary>
        public virtual void AddList(SPWeb web, StringDictionary propertyList)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(propertyList, "propertyList");

            foreach (string key in propertyList.Keys)
            {
                Add(web, key, propertyList[key]);
            }
        }

        public virtual void Add(SPWeb web, string name, string value)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(name, "name");
            CheckHelper.CheckNull(value, "value");
            // Existing keys are overwritten rather than duplicated, so repeated calls with the
            // same name keep the last value.
            if (!web.Properties.ContainsKey(name))
            {
                web.Properties.Add(name, value);
            }
            else
            {
                web.Properties[name] = value;
            }
            web.AllowUnsafeUpdates = true;
            web.Properties.Update();
            web.Update();
            web.AllowUnsafeUpdates = false;
        }       

        /// <summary>
        /// The result has one entry per requested key, in the same order, including repeated keys.
        /// A key absent from the property bag yields a null entry.
        /// </summary>
        public virtual List<string> GetValueList(SPWeb web, List<string> keyList)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(keyList, "keyList");

            var result = new List<string>();
            foreach (var key in keyList)
            {
                result.Add(web.Properties[key]);
            }
            return result;
        }

        public virtual string GetValue(SPWeb web, string key)
        {
            return web.Properties[key];
        }
    }
}
