/*
 * Cleans names and creates, finds, renames, deletes and moves folders in SharePoint lists and
 * document libraries. Names are passed through CreateName before folders are created or renamed,
 * so the stored name can differ from the one given. EnsureFolder looks a folder up by URL and, if
 * it is missing, has CreatePath build each missing level from the list root. Lookups that return
 * SPFolder turn a folder whose Exists is false into null. Every write method turns
 * AllowUnsafeUpdates on around its updates and then sets it to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Core;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.Caml;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Дополнительные возможности для элемента SPListItem
    /// </summary>
    public class FolderService
    {
        /// <summary>
        /// Created with the service and used only to resolve a list from its relative URL in
        /// GetRootSubFolders.
        /// </summary>
        ListService ListService = new ListService();
        #region Методы

        public virtual string CreateName(string name)
        {
            CheckHelper.CheckNull(name, "name");

            // Characters are either dropped or turned into spaces, and ".." becomes a space.
            // Example: "a:b..c." becomes "ab c." and then "ab c" once the trailing dot is trimmed.
            string result = name.Replace(",", "");
            result = result.Replace(":", "");
            result = result.Replace("~", "");
            result = result.Replace("\"", "");
            result = result.Replace("#", " ");
            result = result.Replace("&", " ");
            result = result.Replace("|", " ");
            result = result.Replace("*", " ");
            result = result.Replace("*", " ");
            result = result.Replace("<", " ");
            result = result.Replace(">", " ");
            result = result.Replace("?", " ");
            result = result.Replace("{", " ");
            result = result.Replace("}", " ");
            result = result.Replace("/", " ");
            result = result.Replace("\\", " ");
            result = result.Replace("..", " ");

            // After the replacements, at most one dot is removed from each end. An empty result is
            // returned as is.
            if (result.Length > 0 && result.First() == ".".First())
            {
                result = result.Substring(1);
            }

            if (result.Length > 0 && result.Last() == ".".First())
            {
                result = result.Substring(0, result.Length - 1);
            }

            return result;
        }

        #region GetItemList
        /// <summary>
        /// Получить список элементов папки
        /// </summary>
        /// <param name="folder">Папка</param>
        /// <returns>Список элементов</returns>
        public virtual List<SPListItem> GetItemList(SPFolder folder)
        {
            CheckHelper.CheckNull(folder, "folder");

            List<SPListItem> items = new List<SPListItem>();

            // An empty folder returns an empty list without running a query. A folder with items
            // is queried without recursion, so only its direct children come back.
            if (folder.ItemCount > 0)
            {
                items = GetItemList(folder, false);
            }

            return items;
        }

        /// <summary>
        /// Получить список элементов папки
        /// </summary>
        /// <param name="folder">Папка</param>
        /// <param name="recursive">Рекурсивный обход.</param>
        /// <returns>Список элементов</returns>
        public virtual List<SPListItem> GetItemList(SPFolder folder, bool recursive)
        {
            CheckHelper.CheckNull(folder, "folder");

            SPQuery query = CreateCommonQuery(folder, recursive);
            // The list is resolved from the folder's parent web by the folder's ParentListId, so
            // the query runs against the list that owns the folder.
            SPList list = folder.ParentWeb.Lists[folder.ParentListId];

            return list.GetItems(query).Cast<SPListItem>().ToList();
        }

        /// <summary>
        /// Получить SPQuery для получения элементов списка в указанной папке
        /// </summary>
        /// <param name="folder">Папка</param>
        /// <param name="recursive">Рекурсия</param>
        /// <returns>SPQuery</returns>
        protected virtual SPQuery CreateCommonQuery(SPFolder folder, bool recursive)
        {
            CheckHelper.CheckNull(folder, "folder");

            SPQuery query = new SPQuery();
            // Setting SPQuery.Folder limits the query to this folder. Without RecursiveAll only
            // its direct files and subfolders are returned. With RecursiveAll, items from all
            // nested subfolders are returned as well.
            query.Folder = folder;
            if (recursive)
            {
                query.ViewAttributes = "Scope='RecursiveAll'";
            }

            return query;
        }

        #endregion

        #region GetRootSubFolders
        /// <summary>
        /// Получить имена подпапок корневой папки
        /// </summary>
        /// <param name="web">План сайта</param>
        /// <param name="listRelativeUrl">Относительный url списка</param>
        /// <returns>Массив имен подпапок</returns>
        public string[] GetRootSubFolders(SPWeb web, string listRelativeUrl)
        {
            SPList list = this.ListService.GetByRelativeUrl(web, listRelativeUrl);

            // Only the root folder's direct subfolders are included, sorted by name with the
            // default string comparer.
            return list.RootFolder.SubFolders.Cast<SPFolder>().Select(f => f.Name).OrderBy(i => i).ToArray();
        }

        #endregion

        #region CreateFolder
        /// <summary>
        /// Создать папку
        /// </summary>
        /// <param name="web">План сайта</param>
        /// <param name="list">Список</param>
        /// <param name="parentFolderRelativeUrl">Относительный URL родительской папки</param>
        /// <param name="newFolderTitle">Название папки</param>
        /// <returns>Новая папка</returns>
        public SPFolder CreateFolder(SPWeb web, SPList list, string parentFolderRelativeUrl, string newFolderTitle)
        {
            // An empty or null parent path means the folder is created directly under the list
            // root. Otherwise the path is joined to the root's server-relative URL.
            string parentFolderUrl = !string.IsNullOrEmpty(parentFolderRelativeUrl)
                          ? SPUtility.ConcatUrls(list.RootFolder.ServerRelativeUrl, parentFolderRelativeUrl)
                          : list.RootFolder.ServerRelativeUrl;


            // The cleaned name is used as both the leaf name and the Title, so the two match.
            newFolderTitle = CreateName(newFolderTitle);

            SPListItem folderItem = list.Items.Add(parentFolderUrl, SPFileSystemObjectType.Folder, newFolderTitle);
            folderItem["Title"] = newFolderTitle;

            // Unsafe updates are allowed only around Update, the one call that writes to the
            // content database.
            web.AllowUnsafeUpdates = true;
            folderItem.Update();
            web.AllowUnsafeUpdates = false;

            return folderItem.Folder;
        }

        /// <summary>
        /// Создать папку
        /// </summary>
        /// <param name="web">План сайта</param>
        /// <param name="listUrl">Url списка</param>
        /// <param name="parentFolderRelativeUrl">Относительный URL родительской папки</param>
        /// <param name="newFolderTitle">Название папки</param>
        /// <returns>Новая папка</returns>
        public SPFolder CreateFolder(SPWeb web, string listUrl, string parentFolderRelativeUrl, string newFolderTitle)
        {
            SPList list = web.GetList(listUrl);
            return CreateFolder(web, list, parentFolderRelativeUrl, newFolderTitle);
        }

        /// <summary>
        /// Удалить папку
        /// </summary>
        /// <param name="web">План сайта</param>
        /// <param name="list">Список</param>
        /// <param name="folderUrl">Url папки</param>
        public void DeleteFolder(SPWeb web, SPList list , string folderUrl)
        {
            // The folder URL is combined with the web's absolute URL. The list argument is not
            // used for the lookup. A folder that does not exist is skipped without an error.
            SPFolder folder = web.GetFolder(SPUtility.ConcatUrls(web.Url, folderUrl));
            if (folder.Exists)
                folder.Delete();
        }

        /// <summary>
        /// Добавить несоздавшиеся папки по заданному url
        /// </summary>
        /// <param name="web">План сайта</param>
        /// <param name="list">Список</param>
        /// <param name="folderRelativeUrl">Относительный Url создаваемой папки</param>
        public void CreatePath(SPWeb web, SPList list, string folderRelativeUrl)
        {
                // Empty segments are dropped, so "a//b/" is walked as the two levels "a" and "b".
                string[] folderNames = folderRelativeUrl.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                SPFolder parentFolder = list.RootFolder;

            web.AllowUnsafeUpdates = true;
                int i = 0;
                while (i < folderNames.Length)
                {
                    string newFolderName = CreateName(folderNames[i]);
                    // parentFolder.Url is relative to the web, so the existence check is made
                    // against a web-relative URL built from the cleaned segment name.
                    string folderProcessedRelativeUrl = parentFolder.Url.MakeUrl(newFolderName);
                    if (FolderExists(web,folderProcessedRelativeUrl)) 
                    {
                        // An existing level is not created again. The walk just descends into it.
                        parentFolder = web.GetFolder(folderProcessedRelativeUrl);
                    }
                    else
                    {

                        // Items.Add needs a server-relative parent URL, so the web's
                        // server-relative URL is put in front of the web-relative folder URL.
                        string parentFolderUrl = web.ServerRelativeUrl.MakeUrl(parentFolder.Url);
                        SPListItem folderItem = list.Items.Add(parentFolderUrl, SPFileSystemObjectType.Folder, newFolderName);
                        folderItem["Title"] = newFolderName;
                        folderItem.Update();
                        parentFolder.Update();
                        // The new folder becomes the parent of the next segment, so each level is
                        // created inside the one made just before it.
                        parentFolder = folderItem.Folder;
                    }

                    i++;
                }

                list.RootFolder.Update();
            web.AllowUnsafeUpdates = false;
        }

        public void RenameFolder(SPWeb web, SPList list, string folderUrl, string newFolderTitle)
        {
            // GetFolderByUrl returns null for a missing folder, and the following dereference of
            // folder.Item then throws.
            SPFolder folder = this.GetFolderByUrl(web, list, folderUrl);

            web.AllowUnsafeUpdates = true;

            // Only Title changes here. The folder's leaf name, and so its URL, stays the same.
            folder.Item[SPBuiltInFieldId.Title] = this.CreateName(newFolderTitle);
            folder.Item.Update();

            web.AllowUnsafeUpdates = false;
        }

        public void RenameFolder(SPWeb web, string folderUrl, string newFolderTitle,bool changeInternalName = false)
        {
            SPFolder folder = this.GetFolderByUrl(web, folderUrl);

            web.AllowUnsafeUpdates = true;

            folder.Item[SPBuiltInFieldId.Title] = this.CreateName(newFolderTitle);

            if(changeInternalName)
            {
                // FileLeafRef is the folder's leaf name. Setting it to the cleaned title also
                // changes the folder's URL.
                folder.Item[SPBuiltInFieldId.FileLeafRef] = this.CreateName(newFolderTitle);
            }

            folder.Item.Update();

            web.AllowUnsafeUpdates = false;
        }

        #endregion
 
        #region FolderExists
        public SPFolder GetFolderByUrl(SPWeb web, SPList list, string folderUrl)
        {
            // SPWeb.GetFolder returns an object even for a path that does not exist, so Exists is
            // checked and a missing folder is turned into null.
            SPFolder folder = web.GetFolder(SPUtility.ConcatUrls(list.RootFolder.Url, folderUrl));
            if (folder.Exists)
                return folder;
            else
                return null;
        }
        public SPFolder GetFolderByUrl(SPWeb web, string listUrl, string folderUrl)
        {
            // The list URL and folder URL are joined with MakeUrl instead of being resolved
            // through an SPList.
            SPFolder folder = web.GetFolder(listUrl.MakeUrl(folderUrl));
            if (folder.Exists)
                return folder;
            else
                return null;
        }

        public SPFolder GetFolderByUrl(SPWeb web, string folderUrl)
        {
            // The URL is passed to GetFolder exactly as given.
            SPFolder folder = web.GetFolder(folderUrl);
            if (folder.Exists)
                return folder;
            else
                return null;
        }

        public SPFolder EnsureFolder(SPWeb web ,string listUrl, string folderUrl)
        {
            SPFolder folder = this.GetFolderByUrl(web, listUrl, folderUrl);
            if (folder == null)
            {
                // Each segment is cleaned the same way CreatePath cleans it, so the lookup after
                // creation asks for the names that were actually created. Example: "a:b/c" is
                // created and looked up as "ab/c".
                string[] names = folderUrl.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(n => this.CreateName(n)).ToArray();
                // GetList expects a server-relative URL, so the web's server-relative URL is put
                // in front of listUrl.
                this.CreatePath(web, web.GetList(web.ServerRelativeUrl.MakeUrl(listUrl)), folderUrl);
                folder = this.GetFolderByUrl(web, listUrl, string.Join("/", names));
            }
            return folder;
        }
        #endregion

        #region MoveListItemToFolder
        /// <summary>
        /// Переместить элемент в папку
        /// </summary>
        /// <param name="web"></param>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <param name="folderRelativeURL"></param>
        public void MoveListItemToFolder(SPWeb web, SPList list, SPListItem item, string folderRelativeURL)
        {
            // The item's file is what gets moved, and it keeps its list item.
            SPFile file = web.GetFile(item.Url);
            // The target is the list root, then the relative folder, then a file name made from
            // the item ID. Example: the item with ID 15 goes to "15_.000" in that folder.
            string newUrl = list.RootFolder.Url.MakeUrl(folderRelativeURL).MakeUrl(item.ID.ToString() + "_.000");
            web.AllowUnsafeUpdates = true;
            file.MoveTo(newUrl);
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Переместить элемент в папку
        /// </summary>
        /// <param name="web"></param>
        /// <param name="item"></param>
        /// <param name="folderURL"></param>
        public void MoveListItemToFolder(SPWeb web, SPListItem item, string folderURL)
        {
            SPFile file = web.GetFile(item.Url);
            // Unlike the other overload, folderURL is used as given, without the list root in
            // front.
            string newUrl = folderURL.MakeUrl(item.ID.ToString() + "_.000");
            web.AllowUnsafeUpdates = true;
            file.MoveTo(newUrl);
            web.AllowUnsafeUpdates = false;
        }
        #endregion


        /// <summary>
        /// Проверка, что папка по указанному относительному url существует
        /// </summary>
        /// <param name="web">План сайта</param>
        /// <param name="folderRelativeUrl">Относительный url папки</param>
        /// <returns>Возвращает true, если папка существует</returns>
        public bool FolderExists(SPWeb web, string folderRelativeUrl)
        {
            // The null check is extra protection. The answer comes from Exists.
            SPFolder folder = web.GetFolder(folderRelativeUrl);
            if (folder != null)
                return folder.Exists;
            else
                return false;
        }
        /// <summary>
        /// Получить дочерние папки
        /// </summary>
        /// <param name="list"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public SPFolder[] GetChildFolders(SPList list, SPFolder folder)
        {
            // FSObjType equal to 1 selects folder items only. FileDirRef equal to the folder's
            // server-relative URL keeps only entries that sit directly in it, so nested subfolders
            // are left out.
            Filter filterFolder = new Filter(FilterType.Eq, "FSObjType", "1", FilterValueType.Lookup);
            Filter fileDirRefUrl = new Filter(FilterType.Eq, "FileDirRef", folder.ServerRelativeUrl, FilterValueType.Text);

            Query query = new Query();
            // The two filters are combined with the Caml library's * operator and then turned into
            // a CAML string by SimpleCamlBuilder.
            query.Where = filterFolder * fileDirRefUrl;

            SimpleCamlBuilder builder = new SimpleCamlBuilder();
            string caml = builder.BuildCaml(query);

            SPQuery q = new SPQuery()
            {
                Query = caml,
                Folder = folder,
            };

            // Each matching item is mapped to its SPFolder, so the result holds folders, not list
            // items.
            return list.GetItems(q).Cast<SPListItem>().Select(item => item.Folder).ToArray();
        }
        #endregion
    }
}
