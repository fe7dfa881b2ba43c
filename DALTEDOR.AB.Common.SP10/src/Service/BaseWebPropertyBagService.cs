using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    /// <summary>
    ///     базовый класс для сервисов по работе со списком свойств на web
    /// </summary>
    public class BaseWebPropertyBagService
    {
        /// <summary>
        /// Добавить в список свойств
        /// </summary>
        /// <param name="web">web</param>
        /// <param name="propertyList">список - ключ/значение</param>
        public virtual void AddList(SPWeb web, StringDictionary propertyList)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(propertyList, "propertyList");

            foreach (var key in propertyList.Keys)
            {
                Add(web, key.ToString(), propertyList[key.ToString()]);
            }

        }


        /// <summary>
        /// Добавить в список свойств
        /// </summary>
        /// <param name="web">web</param>
        /// <param name="name">наименование свойтсва</param>
        /// <param name="value">значение свойства</param>
        public virtual void Add(SPWeb web, string name, string value)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(name, "name");
            CheckHelper.CheckNull(value, "value");

            if (!web.Properties.ContainsKey(name))
            {
                web.Properties.Add(name, value);
            }
            else
            {
                web.Properties[name] = value;
            }
        }


        /// <summary>
        ///     получение списка значений по списку ключей
        /// </summary>
        /// <param name="web">web</param>
        /// <param name="keyList">список ключей</param>
        /// <returns></returns>
        public virtual List<string> GetValueList(SPWeb web, List<string> keyList)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(keyList, "keyList");

            List<string> valueList = new List<string>();

            foreach (var key in keyList)
            {
                valueList.Add(web.Properties[key]);
            }
            return valueList;
        }

    }
}
