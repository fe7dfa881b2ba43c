/*
 * Reads the list items inside a SharePoint folder by running an SPQuery restricted to that folder
 * against the folder's parent list. It reads either only the top level or, with recursive set, all
 * subfolders.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseFolderService
    {
        public virtual List<SPListItem> GetItemList(SPFolder folder)
        {
            CheckHelper.CheckNull(folder, "folder");

            List<SPListItem> result = new List<SPListItem>();
            {
                // An empty folder returns an empty list without running a query; otherwise only
                // the folder's direct contents are fetched.
                if (folder.ItemCount > 0)
                {
                    result = GetItemList(folder, false);
                }
            }

            return result;
        }
        
        public virtual List<SPListItem> GetItemList(SPFolder folder, bool recursive)
        {
            CheckHelper.CheckNull(folder, "folder");

            SPQuery query = CreateCommonQuery(folder, recursive);            

            SPList list = folder.ParentWeb.Lists[folder.ParentListId];

            return list.GetItems(query).Cast<SPListItem>().ToList();
        }

        protected virtual SPQuery CreateCommonQuery(SPFolder folder, bool recursive)
        {
            CheckHelper.CheckNull(folder, "folder");

            SPQuery query = new SPQuery();
            query.Folder = folder;
            
            if (recursive)
            {
                // RecursiveAll makes the query return items and folders from every nested
                // subfolder, not only from the folder's own level.
                query.ViewAttributes = "Scope='RecursiveAll'";
            }

            return query;
        }
    }
}
