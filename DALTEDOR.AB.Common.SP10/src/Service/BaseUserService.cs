using System.Linq;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    /// <summary>
    ///     базовый класс для сервисов по обработке пользователей
    /// </summary>
    public class BaseUserService
    {
        /// <summary>
        ///     получение id пользователя по наименованию его учетной записи
        /// </summary>
        /// <param name="web"></param>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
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


        /// <summary>
        ///     получение пользователя по наименованию его учетной записи
        /// </summary>
        /// <param name="web"></param>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        public virtual SPUser Get(SPWeb web, string fieldValue)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(fieldValue, "fieldValue");

            SPUser user = null;

            if (!string.IsNullOrEmpty(fieldValue))
            {
                var su = new SPFieldUserValue(web, fieldValue);

                if (su != null)
                {
                    user = su.User;
                }
            }

            return user;
        }


        /// <summary>
        ///     получение пользователя из SPUserFieldValue
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public virtual SPUser Get(SPItemEventProperties properties, string fieldName)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(fieldName, "fieldName");

            string userId = string.Empty;

            if (properties.AfterProperties[fieldName] != null)
            {
                userId = properties.AfterProperties[fieldName].ToString();
            }
            else
            {
                if (properties.ListItem != null && properties.ListItem[fieldName] != null)
                {
                    userId = properties.ListItem[fieldName].ToString();
                }
            }

            return GetByUserId(properties, userId);
        }


        /// <summary>
        ///     получение id пользователя из SPUserFieldValue (c учетом текущего режима работы со списком- new,disp,edit)
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public virtual SPUser GetByUserId(SPItemEventProperties properties, string userId)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(userId, "userId");

            SPUser user = null;

            var id = ListItemService.GetLookupId(userId);
            user = GetByUserId(properties, id);

            return user;
        }


        /// <summary>
        ///     получение id пользователя из SPUserFieldValue (c учетом текущего режима работы со списком- new,disp,edit)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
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


        /// <summary>
        ///     получение пользователя по id
        /// </summary>
        /// <param name="web"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual SPUser Get(SPWeb web, int id)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(id, "id");

            return web.AllUsers.GetByID(id);
        }


        /// <summary>
        ///     получение пользователя из поля типа SPFieldUserValue списка
        /// </summary>
        /// <param name="item"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public virtual SPUser Get(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");

            SPUser user = null;

            try
            {
                var field = item.Fields.GetFieldByInternalName(fieldName) as SPFieldUser;
                if (field != null)
                {
                    var value = field.GetFieldValue(item[fieldName].ToString()) as SPFieldUserValue;
                    if (value != null)
                    {
                        user = value.User;
                    }
                }
            }
            catch
            {
            }

            return user;
        }


        /// <summary>
        ///     получение списка пользователей из поля типа SPFieldUserValueCollection списка (для ListItem)
        /// </summary>
        /// <param name="item"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public virtual List<SPUser> GetList(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");

            SPFieldUserValueCollection userSPValueCollection = GetUserValueCollection(item, fieldName);

            var userList = new List<SPUser>();
            foreach (SPFieldUserValue userSPValue in userSPValueCollection)
            {
                userList.Add(userSPValue.User);
            }

            return userList;
        }


        /// <summary>
        ///     получение коллекции SPFieldUserValue из поля списка (для ListItem)
        /// </summary>
        /// <param name="item"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public virtual SPFieldUserValueCollection GetUserValueCollection(SPListItem item, string fieldName)
        {
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(fieldName, "fieldName");

            var collection = new SPFieldUserValueCollection();

            if (item[fieldName] != null)
            {
                collection = new SPFieldUserValueCollection(item.Web, item[fieldName].ToString());
            }

            return collection;
        }


        /// <summary>
        ///     получение списка SPUser из поля списка (для ItemEventProperties)
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public virtual List<SPUser> GetList(SPItemEventProperties properties, string fieldName)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(fieldName, "fieldName");

            SPFieldUserValueCollection userSPValueCollection = GetUserValueCollection(properties, fieldName);

            var userList = new List<SPUser>();
            foreach (SPFieldUserValue userSPValue in userSPValueCollection)
            {
                userList.Add(userSPValue.User);
            }

            return userList;
        }


        /// <summary>
        ///     получение коллекции SPFieldUserValue из поля списка (для ItemEventProperties)
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public virtual SPFieldUserValueCollection GetUserValueCollection(SPItemEventProperties properties, string fieldName)
        {
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(fieldName, "fieldName");

            var collection = new SPFieldUserValueCollection();

            if (properties.AfterProperties[fieldName] != null)
            {
                collection = new SPFieldUserValueCollection(properties.Web, properties.AfterProperties[fieldName].ToString());
            }
            else
            {
                if (properties.ListItem != null && properties.ListItem[fieldName] != null)
                {
                    collection = new SPFieldUserValueCollection(properties.Web, properties.ListItem[fieldName].ToString());
                }
            }

            return collection;
        }


        /// <summary>
        ///     проверка - если ли элементы, на которых установлен no write доступ для указанного пользователя
        /// </summary>
        /// <param name="list"></param>
        /// <param name="fieldName"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public virtual bool IsUserUsedInList(SPList list, string fieldName, SPUser user)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(user, "user");

            var itemList = GetItemListByUser(list, fieldName, user);
            if (itemList.Count > 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        ///     получение списка elementов по пользователю
        /// </summary>
        /// <param name="list"></param>
        /// <param name="fieldName"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public virtual List<SPListItem> GetItemListByUser(SPList list, string fieldName, SPUser user)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(user, "user");

            var query = this.CreateQueryByUser(fieldName, user);

            return list.GetItems(query).Cast<SPListItem>().ToList();
        }


        /// <summary>
        ///     создание запроса для установки прав доступа
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        protected virtual SPQuery CreateQueryByUser(string fieldName, SPUser user)
        {
            CheckHelper.CheckNull(user, "user");
            CheckHelper.CheckNull(fieldName, "fieldName");

            return new SPQuery {
                           Query = string.Format(CommonSPConstants.CAML_QUERY.BY_USER, fieldName, System.Security.SecurityElement.Escape(user.Name)),
                           ViewAttributes = CommonSPConstants.CAML_QUERY.RECURSIVE_SCOPE
                       };
        }


        /// <summary>
        ///     создание извне сервиса для работы с SPListItem
        /// </summary>
        public BaseListItemService ListItemService
        {
            get { return new BaseListItemService(); }
        }
    }
}
