/*
 * Mirrors internal documents into a central document library and removes them again. Both public
 * methods open the DocumentStore library of the DocumentsStore subweb under the site's root web.
 * The copy goes under a folder named after the source web's title, followed by the source folder
 * path without its first segment. Adding creates any missing folders on the way. Deleting removes
 * the copy and then prunes folders left empty, walking up to the library root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.Office.Server.Diagnostics;

namespace DALTEDOR.DocumentStore.BL
{

  public class DocumentStoreService
  {
    public void AddInternalDocument(SPFile internalDocument, SPSite site)
    {
      PortalLog.LogString("DALTEDOR.Documents Добавление внутреннего документа '{0}' в хранилище.", new object[1]{ (object) internalDocument.Name });
      try
      {
        // The subweb obtained from the Webs indexer is disposed by the using block.
        using (SPWeb web = site.RootWeb.Webs["DocumentsStore"])
        {
          SPList documentStore = web.GetList(SPUtility.ConcatUrls(web.Url, "DocumentStore"));
          string[] subFolderNames = this.GetSubfoldersFromPath(internalDocument);
          SPFolder parentFolder = this.EnsureSubFolders(subFolderNames, documentStore, web, internalDocument.Web.Title);
          // Overwrite is true, so adding the same document again replaces the earlier copy.
          parentFolder.Files.Add(internalDocument.Name, internalDocument.OpenBinary(), true);
        }
      }
      catch (Exception ex)
      {
        // Errors are logged together with the inner exception text and then rethrown to the
        // caller.
        PortalLog.LogString(string.Format("Ошибка: {0}. Внутренняя ошибка: {1}", (object) ex.ToString(), (object) (ex.InnerException != null ? ex.InnerException.ToString() : string.Empty)), new object[0]);
        throw ex;
      }
    }

    private string[] GetSubfoldersFromPath(SPFile internalDocument)
    {
      // The first segment is the source library's root folder. A parent folder URL of Docs/A/B
      // yields A and B, and a file in the library root yields an empty array.
      return internalDocument.ParentFolder.Url.Split('/').Skip(1).ToArray();
    }

    private SPFolder EnsureSubFolders(string[] subFolderNames, SPList documentStore, SPWeb web, string departmentTitle)
    {
      SPFolder folder = documentStore.RootFolder;
      string str = SPUtility.ConcatUrls(web.Url, folder.Url);
      folder = this.EnsureSubFolder(departmentTitle, folder, web);
      foreach (string subFolderName in subFolderNames)
        folder = this.EnsureSubFolder(subFolderName, folder, web);
      return folder;
    }

    private SPFolder EnsureSubFolder(string subFolderName, SPFolder parentFolder, SPWeb web)
    {
      string url = SPUtility.ConcatUrls(parentFolder.Url, subFolderName);
      // The folder is created only if missing and is then fetched again, so the returned object
      // reflects the new folder.
      if (!web.GetFolder(url).Exists)
        parentFolder.SubFolders.Add(subFolderName);
      return web.GetFolder(url);
    }

    public void DeleteInternalDocument(SPFile internalDocument, SPSite site)
    {
      PortalLog.LogString("DALTEDOR.Documents Удаляем внутренний документа '{0}' из хранилища", new object[1]
      {
        (object) internalDocument.Name
      });
      using (SPWeb web = site.RootWeb.Webs["DocumentsStore"])
      {
        SPList documentStore = web.GetList(SPUtility.ConcatUrls(web.Url, "DocumentStore"));
        string[] subFolderNames = this.GetSubfoldersFromPath(internalDocument);
        string url = SPUtility.ConcatUrls(documentStore.RootFolder.Url, internalDocument.Web.Title);
        string path2 = String.Join("/", subFolderNames);
        string url2 = SPUtility.ConcatUrls(url, path2);
        // The copy's path is rebuilt the same way as when adding; if the copy is missing, this is
        // logged and the method returns without error.
        SPFile file = web.GetFile(SPUtility.ConcatUrls(url2, internalDocument.Name));
        if (!file.Exists)
        {
          PortalLog.LogString("DALTEDOR.Documents Файл '{0}' не существует в хранилище", new object[1]
          {
            (object) url2
          });
          return;
        }
        SPFolder folder = web.GetFolder(url2);
        folder.Files.Delete(internalDocument.Name);
        this.DeleteSubFoldersIfEmpty(folder, documentStore);
      }
    }

    private void DeleteSubFoldersIfEmpty(SPFolder folder, SPList documentStore)
    {
      // Recursion stops at the library root or at the first folder that still holds files or
      // subfolders. After the last file in Dept/A/B is removed, B and then A are deleted if empty,
      // and Dept is kept if it holds anything else.
      if (!(folder.Url != documentStore.RootFolder.Url) || folder.Files.Count != 0 || folder.SubFolders.Count != 0)
        return;
      SPFolder parentFolder = folder.ParentFolder;
      folder.Delete();
      this.DeleteSubFoldersIfEmpty(parentFolder, documentStore);
    }
  }
}
