using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.Core;
using DALTEDOR.Caml;
using System.IO;
using System.Web;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Сервис по работе с элементом списка SPListItem для модуля DALTEDOR.SharePoint.Interoperation
    /// </summary>
    public class ListItemService
    {
        #region Свойства
        /// <summary>
        /// Создает экземпляр сервиса для работы со списками SharePoint
        /// </summary>
        public ListService ListServiceInst
        {
            get { return new ListService(); }
        }
        /// <summary>
        /// Создает экземпляр сервиса для получения списка элементов SharePoint по CAML-запросу
        /// </summary>
        public GetByQueryService GetByQueryServiceInst
        {
            get { return new GetByQueryService(); }
        }
        /// <summary>
        /// Создает экземпляр сервиса, который позволяет получить значение поля SharePoint
        /// </summary>
        public FieldValueService FieldValueServiceInst
        {
            get { return new FieldValueService(); }
        }
        #endregion

        #region Методы

        #region DeleteCollection, Delete

        /// <summary>
        /// Удалить список элементов
        /// </summary>
        /// <param name="itemCollection">Список элементов</param>
        public virtual void DeleteCollection(List<SPListItem> itemCollection)
        {
            CheckHelper.CheckNull(itemCollection, "itemCollection");

            foreach (SPListItem item in itemCollection)
            {
                Delete(item);
            }
        }

        /// <summary>
        /// Удалить элемент списка
        /// </summary>
        /// <param name="item">Элемент списка</param>
        public virtual void Delete(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");

            string listTitle = item.ParentList.Title;
            string webUrl = item.Web.Url;

            // сохраним предыдущее значение AllowUnsafeUpdates
            SPWeb web = item.Web;
            bool allowUnsafeUpdate = web.AllowUnsafeUpdates;

            try
            {
                item.Web.AllowUnsafeUpdates = true;
                item.Delete();
            }
            catch (Exception ex)
            {
                string msg = string.Format("Ошибка при удалении элемента списка {0} узла {1} с ID={2}", item.ParentList.Title, item.Web.Url, item.ID);
                var newEx = new InvalidOperationException(msg, ex);

                throw newEx;
            }
            finally
            {
                web.AllowUnsafeUpdates = allowUnsafeUpdate;
            }
        }

        /// <summary>
        /// Удалить элемент списка
        /// </summary>
        /// <param name="list">Список</param>
        /// <param name="itemId">Идентификатор элемента</param>
        public virtual void Delete(SPList list, int itemId)
        {
            this.Delete(list.GetItemById(itemId));

        }
        #endregion

        #region GetEditFormUrl, GetRelateveEditFormUrl

        // ссылки на формы элементов списка

        /// <summary>
        /// Получить ссылку на форму редактирования элемента
        /// </summary>
        /// <param name="item">Элемент списка</param>
        /// <returns></returns>
        public virtual string GetEditFormUrl(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");

            return GetEditFormUrl(item.ParentList, item.ID);
        }

        /// <summary>
        /// Получить ссылку на форму редактирования элемента
        /// </summary>
        /// <param name="list">Список</param>
        /// <param name="itemId">Идентификатор элемента</param>
        /// <returns></returns>
        public virtual string GetEditFormUrl(SPList list, int itemId)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(itemId, "itemId");

            string relativeEditFomUrl = this.GetRelativeEditFomUrl(list, itemId);
            return list.ParentWeb.Site.MakeFullUrl(relativeEditFomUrl);
        }

        /// <summary>
        /// Получить относительную ссылку на форму редактирования элемента
        /// </summary>
        /// <param name="item">Элемент списка</param>
        /// <returns></returns>
        public virtual string GetRelativeEditFomUrl(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");

            return GetRelativeEditFomUrl(item.ParentList, item.ID);
        }

        /// <summary>
        /// Получить относительную ссылку на отображение элемента
        /// </summary>
        /// <param name="item">Элемент списка</param>
        /// <returns></returns>
        public virtual string GetRelativeDisplayFomUrl(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");

            return GetRelativeDisplayFomUrl(item.ParentList, item.ID);
        }

        /// <summary>
        /// Получить относительную ссылку на форму редактирования элемента
        /// </summary>
        /// <param name="list">Список</param>
        /// <param name="itemId">Идентификатор элемента</param>
        /// <returns></returns>
        public virtual string GetRelativeEditFomUrl(SPList list, int itemId)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(itemId, "itemId");

            string relativeUrl = this.GetRelativeFormUrl(list.DefaultEditFormUrl, itemId);
            return relativeUrl;
        }

        /// <summary>
        /// Получить относительную ссылку на форму отображения элемента
        /// </summary>
        /// <param name="list">Список</param>
        /// <param name="itemId">Идентификатор элемента</param>
        /// <returns></returns>
        public virtual string GetRelativeDisplayFomUrl(SPList list, int itemId)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(itemId, "itemId");

            string relativeUrl = this.GetRelativeFormUrl(list.DefaultDisplayFormUrl, itemId);
            return relativeUrl;
        }

        /// <summary>
        /// Получить относительную ссылку на форму отображения или форму редактирования элемента
        /// </summary>
        /// <param name="relativeUrl">Относительный url</param>
        /// <param name="itemId">Идентификатор элемента</param>
        /// <returns></returns>
        public virtual string GetRelativeFormUrl(string relativeUrl, int itemId)
        {
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            CheckHelper.CheckNull(itemId, "itemId");

            return string.Format(relativeUrl + "?ID={0}", itemId);
        }

        #endregion

        #region GetDispalyFormUrl, GetEditFormUrl

        /// <summary>
        /// Получить ссылку на форму отображения элемента списка по умолчанию
        /// </summary>
        /// <param name="item">Элемент списка</param>
        /// <returns>Ссылка на форму</returns>
        public virtual string GetDisplayFormUrl(SPListItem item)
        {
            CheckHelper.CheckNull(item, "item");

            return this.GetDisplayFormUrl(item.Web, item.ParentList, item.ID);
        }

        /// <summary>
        /// Получить ссылку на форму отображения элемента списка по умолчанию
        /// </summary>
        /// <param name="web">Рабочая область узла сайта</param>
        /// <param name="relativeListUrl">Относительный url списка</param>
        /// <param name="itemId">Id элемента</param>
        /// <returns>Ссылка на форму</returns>
        public virtual string GetDisplayFormUrl(SPWeb web, string relativeListUrl, int itemId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeListUrl, "relativeListUrl");
            CheckHelper.CheckNull(itemId, "itemId");

            SPList list = this.ListServiceInst.GetByRelativeUrl(web, relativeListUrl);
            return this.GetDisplayFormUrl(web, list, itemId);
        }

        /// <summary>
        /// Получить ссылку на форму отображения элемента списка по умолчанию
        /// </summary>
        /// <param name="web">Рабочая область узла сайта</param>
        /// <param name="list">Список для получения ссылки</param>
        /// <param name="itemId">Id элемента</param>
        /// <returns>Ссылка на форму</returns>
        public virtual string GetDisplayFormUrl(SPWeb web, SPList list, int itemId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(itemId, "itemId");

            string formRelativeUrl = this.GetRelativeFormUrl(list.DefaultDisplayFormUrl, itemId);
            return web.Site.MakeFullUrl(formRelativeUrl);
        }

        #endregion

        #region ParentList
        // связанные списки

        /// <summary>
        /// Получить родительский элемент по ссылке на родителя-Id
        /// </summary>
        /// <param name="web">Рабочая область узла сайта</param>
        /// <param name="child">Больший элемент в ссылке по подстановке (Lookup)</param>
        /// <param name="lookupToParentFieldName">Внутрениее имя поля меньшего в ссылке</param>
        /// <returns>Элемент-родитель</returns>
        public virtual SPListItem GetParentById(SPWeb web, SPListItem child, string lookupToParentFieldName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(child, "child");
            CheckHelper.CheckNull(lookupToParentFieldName, "lookupToParentFieldName");

            SPListItem parentItem = null;
            int lookupId = this.FieldValueServiceInst.GetLookupId(child, lookupToParentFieldName);

            if (lookupId != 0)
            {
                SPFieldLookup field = child.Fields.GetFieldByInternalName(lookupToParentFieldName) as SPFieldLookup;
                if (field != null)
                {
                    SPList parentList = web.Lists[new Guid(field.LookupList)];
                    parentItem = parentList.GetItemById(lookupId);
                }
            }

            return parentItem;
        }

        /// <summary>
        /// Получить родительский элемент по ссылке на родителя- значение
        /// </summary>
        /// <param name="web">Рабочая область узла сайта</param>
        /// <param name="child">Больший элемент в ссылке по подстановке (Lookup)</param>
        /// <param name="lookupToParentFieldName">Внутрениее имя поля меньшего в ссылке</param>
        /// <returns>Элемент-родитель</returns>
        public virtual SPListItem GetParentByValue(SPWeb web, SPListItem child, string lookupToParentFieldName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(child, "child");
            CheckHelper.CheckNull(lookupToParentFieldName, "lookupToParentFieldName");

            SPListItem parentItem = null;
            string lookupValue = this.FieldValueServiceInst.GetLookupValue(child, lookupToParentFieldName);

            if (!string.IsNullOrEmpty(lookupValue))
            {
            SPFieldLookup field = child.Fields.GetFieldByInternalName(lookupToParentFieldName) as SPFieldLookup;
                if (field != null)
                {
                SPList parentList = web.Lists[new Guid(field.LookupList)];
                    parentItem = this.GetByQueryServiceInst.GetItemByTitle(parentList, lookupValue);
                }
            }
            return parentItem;
        }
        #endregion

        #region GetSPListItems
        /// <summary>
        /// Получить элемент SPListItem из всевозможных параметров
        /// </summary>
        /// <param name="web">Рабочая область узла сайта</param>
        /// <param name="listId">Id списка элемента</param>
        /// <param name="itemId">Id элемента</param>
        /// <returns>Искомый элемент</returns>
        public virtual SPListItem Get(SPWeb web, string listId, string itemId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listId, "listId");
            CheckHelper.CheckNull(itemId, "itemId");

            Guid listGuid = new Guid(listId);
            SPList list = web.Lists[listGuid];
            return this.Get(list, itemId);
        }

        /// <summary>
        /// Получить элемент SPListItem из всевозможных параметров
        /// </summary>
        /// <param name="web">Рабочая область узла сайта</param>
        /// <param name="listRelativeUrl">Относительный url списка</param>
        /// <param name="itemId">Id элемента</param>
        /// <returns>Искомый элемент</returns>
        public virtual SPListItem Get(SPWeb web, string listRelativeUrl, int itemId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listRelativeUrl, "listRelativeUrl");
            CheckHelper.CheckNull(itemId, "itemId");

            SPList list = this.ListServiceInst.GetByRelativeUrl(web, listRelativeUrl);
            return list.GetItemById(itemId);
        }

        /// <summary>
        /// Получить элемент SPListItem из всевозможных параметров
        /// </summary>
        /// <param name="web">Рабочая область узла сайта</param>
        /// <param name="listRelativeUrl">Относительный url списка</param>
        /// <param name="itemId">Id элемента</param>
        /// <returns>Искомый элемент</returns>
        public virtual SPListItem GetByRelativeListUrl(SPWeb web, string listRelativeUrl, string itemId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listRelativeUrl, "listRelativeUrl");
            CheckHelper.CheckNull(itemId, "itemId");

            SPList list = this.ListServiceInst.GetByRelativeUrl(web, listRelativeUrl);
            return this.Get(list, itemId);
        }

        /// <summary>
        /// Получить элемент SPListItem из всевозможных параметров
        /// </summary>
        /// <param name="list">Список для получения ссылки</param>
        /// <param name="itemId">Id элемента</param>
        /// <returns>Искомый элемент</returns>
        public virtual SPListItem Get(SPList list, string itemId)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(itemId, "itemId");

            int id = Convert.ToInt32(itemId);
            return list.GetItemById(id);
        }

        /// <summary>
        /// Получить элемент SPListItem из всевозможных параметров
        /// </summary>
        /// <param name="list">Список для получения ссылки</param>
        /// <param name="itemId">Id элемента</param>
        /// <returns>Искомый элемент</returns>
        public virtual SPListItem Get(SPList list, int itemId)
        {
            CheckHelper.CheckNull(list, "list");

            return list.GetItemById(itemId);
        }
        #endregion

        /// <summary>
        /// Сохранить вложения элемента списка в папке
        /// </summary>
        /// <param name="web">Рабочая область узла сайта</param>
        /// <param name="item">Элемент списка</param>
        /// <param name="destinationFolder">Папка, куда необходимо сохранить вложения</param>
        public virtual void SaveAttachmentListToSpFolder(SPWeb web, SPListItem item,SPFolder destinationFolder)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(item, "item");
            CheckHelper.CheckNull(destinationFolder, "destinationFolder");

            foreach (string attachName in item.Attachments)
            {
                SPFile attachmentFile = web.GetFile(item.Attachments.UrlPrefix + attachName);
                destinationFolder.Files.Add(attachmentFile.Name, attachmentFile.OpenBinary());
            }
            destinationFolder.Update();
        }

        /// <summary>
        /// Создать элемент списка
        /// </summary>
        /// <param name="web">Рабочая область узла</param>
        /// <param name="list">Список</param>
        /// <param name="fieldInternalNameToValueDict">Словарь значений для создаваемого элемента. Значения указывать согласно типу поля.</param>
        /// <returns></returns>
        public virtual SPListItem Add(SPWeb web, SPList list, Dictionary<string, object> fieldInternalNameToValueDict)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(fieldInternalNameToValueDict, "fieldInternalNameToValueDict");

            // сохраним предыдущее значение AllowUnsafeUpdates
            bool allowUnsafeUpdate = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;

            SPListItem item = list.AddItem();

            foreach (KeyValuePair<string, object> pair in fieldInternalNameToValueDict)
            {
                SPField field = list.Fields.GetFieldByInternalName(pair.Key);
                item[field.Id] = pair.Value;
            }

            item.Update();
            web.AllowUnsafeUpdates = allowUnsafeUpdate;
            return item;
        }

        /// <summary>
        /// Создать элемент списка в указанном подузле относительно корня списка
        /// </summary>
        /// <param name="web">Рабочая область узла</param>
        /// <param name="list">Список</param>
        /// <param name="folder">Относительный url подузла</param>
        /// <returns></returns>
        public virtual SPListItem Add(SPWeb web, SPList list, string folder)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");

            // сохраним предыдущее значение AllowUnsafeUpdates
            bool allowUnsafeUpdate = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;

            SPListItem item = list.AddItem(list.RootFolder.Url.MakeUrl(folder), SPFileSystemObjectType.File);

            item.Update();
            web.AllowUnsafeUpdates = allowUnsafeUpdate;
            return item;
        }

        #region Attachments

        // вложения

        /// <summary>
        /// Добавить файл в качестве вложения
        /// </summary>
        /// <param name="list">Контейнер списка</param>
        /// <param name="itemId">Id элемента</param>
        /// <param name="fileName">Имя файла</param>
        /// <param name="data">Содержимое файла</param>
        public virtual string AttachFile(SPList list, int itemId, string fileName, byte[] data)
        {
            SPListItem item = list.GetItemById(itemId);
            return item.Attachments.AddNow(fileName, data);
        }

        /// <summary>
        /// Добавить файл в качестве вложения
        /// </summary>
        /// <param name="list">Контейнер списка</param>
        /// <param name="itemId">Id элемента</param>
        /// <param name="fileName">Имя файла</param>
        /// <param name="stream">Бинарный поток файла</param>
        public virtual string AttachFile(SPList list, int itemId, string fileName, Stream stream)
        {
            SPListItem item = list.GetItemById(itemId);
            byte[] data = new StreamConverter().ReadToEnd(stream);
            return item.Attachments.AddNow(fileName, data);
        }

        /// <summary>
        /// Удалить файл, который является вложением
        /// </summary>
        /// <param name="list">Контейнер списка</param>
        /// <param name="itemId">Id элемента</param>
        /// <param name="fileName">Имя файла</param>
        public virtual void DeleteFileAttachment(SPList list, int itemId, string fileName)
        {
            SPListItem item = list.GetItemById(itemId);
            item.Attachments.DeleteNow(fileName);
        }

        /// <summary>
        /// Проверить, есть ли вложение
        /// </summary>
        /// <param name="list"></param>
        /// <param name="itemId"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public virtual bool IsFileAttachmentExist(SPList list, int itemId, string fileName)
        {
            SPListItem item = list.GetItemById(itemId);
            foreach (string attachFileName in item.Attachments)
            {
                if (attachFileName == fileName)
                    return true;
            }
            return false;
        }
        #endregion

        #region RemoveEmptyVersions

        public void RemoveEmptyVersions(SPListItem item)
        {
            var versions = item.Versions.Cast<SPListItemVersion>().ToArray();
            for (int i = 0; i < versions.Length - 1; i++)
            {
                var firstItem = versions[i + 1];
                var secondItem = versions[i];

                object defaultObj = new object();

                string[] excludesFields = new string[] 
                {
                "_UIVersion", "_UIVersionString", "Last_x0020_Modified", "owshiddenversion", "Modified",
                "ModifiedBy", "_IsCurrentVersion", "Editor"
                };

                bool isEquals = true;
                foreach (var field in firstItem.Fields.Cast<SPField>().Where(e => !excludesFields.Contains(e.StaticName)).ToArray())
                {
                    var value1 = firstItem[field.Title] ?? defaultObj;
                    var value2 = secondItem[field.Title] ?? defaultObj;

                    isEquals = isEquals && (value1.Equals(value2) || value1.ToString() == value2.ToString());
                }

                if (isEquals)
                {
                    if (secondItem.IsCurrentVersion == false)
                    {
                        secondItem.Delete();
                        versions = item.Versions.Cast<SPListItemVersion>().ToArray();
                        i--;
                    }
                }
            }
        }

        #endregion


        #endregion
    }
}
