/*
 * Copies internal documents into the DocumentStore library of the DocumentsStore subweb under the
 * root web, and removes them again. The stored path is the source web's title followed by the
 * document's folder path without its first segment, and missing folders are created. Deletion
 * rebuilds the same path, removes the file and prunes folders left empty, up to the library root.
 */
using Microsoft.Office.Server.Diagnostics;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.Logging;
using System;
using System.Linq;
namespace DALTEDOR.Typical.BL
{
    public class DocumentStoreService
    {
        public void AddInternalDocument( SPFile internalDocument, SPSite site )
        {
            PortalLog.LogString( "DALTEDOR.Typical Добавление внутреннего документа '{0}' в хранилище.",
                internalDocument.Name );
            try
            {
                // The subweb is opened by name and disposed when the copy ends.
                using (SPWeb web = site.RootWeb.Webs["DocumentsStore"])
                {
                SPList documentStore = web.GetList( SPUtility.ConcatUrls( web.Url, "DocumentStore" ) );
                string[] subFolderNames = GetSubfoldersFromPath( internalDocument );
                SPFolder documentFolder = EnsureSubFolders( subFolderNames, documentStore, web, internalDocument.Web.Title );
                // Overwrites any stored file with the same name in that folder.
                documentFolder.Files.Add( internalDocument.Name, internalDocument.OpenBinary(), overwrite: true );
                }
            }
            catch (Exception e)
            {
                PortalLog.LogString( string.Format( "Ошибка: {0}. Внутренняя ошибка: {1}", e.ToString(), e.InnerException != null ? e.InnerException.ToString() : string.Empty ) );
                throw e;
            }
            
        }

        private string[] GetSubfoldersFromPath( SPFile internalDocument )
        {
           // Drops the first segment, the library's own folder, so "Docs/A/B" gives ["A","B"]. A
           // file in the library root gives an empty array.
           string[] subFolders = internalDocument.ParentFolder.Url.Split( '/' ).Skip( 1 ).ToArray();
            return subFolders;
        }

        private SPFolder EnsureSubFolders( string[] subFolderNames, SPList documentStore,SPWeb web, string departmentTitle )
        {
            // The folder named after the source web's title is ensured first.
            SPFolder parentFolder = documentStore.RootFolder;
            parentFolder = EnsureSubFolder( departmentTitle, parentFolder, web );
            foreach (string subFolderName in subFolderNames)
                parentFolder = EnsureSubFolder( subFolderName, parentFolder, web );
            return parentFolder;
        }

         private SPFolder EnsureSubFolder( string subFolderName, SPFolder parentFolder ,SPWeb web)
        {
            string childFolderUrl = SPUtility.ConcatUrls( parentFolder.Url, subFolderName );
             SPFolder childFolder = web.GetFolder( childFolderUrl );
             // Creates the folder only when it is missing. In both cases the folder is reloaded
             // from its URL.
             if (!childFolder.Exists)
                 childFolder = parentFolder.SubFolders.Add( subFolderName );
            return web.GetFolder(childFolderUrl) ;
        }

        public void DeleteInternalDocument( SPFile internalDocument, SPSite site )
        {
            PortalLog.LogString( "DALTEDOR.Typical Удаляем внутренний документа '{0}' из хранилища", internalDocument.Name );
            using (SPWeb web = site.RootWeb.Webs["DocumentsStore"])
            {
            SPList documentStore = web.GetList( SPUtility.ConcatUrls( web.Url, "DocumentStore" ) );
            string[] subFolderNames = GetSubfoldersFromPath( internalDocument );
            // Rebuilds the path used by EnsureSubFolders: library root, then web title, then the
            // remaining segments.
            string pathToInternalDocument = SPUtility.ConcatUrls( documentStore.RootFolder.Url, internalDocument.Web.Title );
            pathToInternalDocument = SPUtility.ConcatUrls( pathToInternalDocument, string.Join( "/", subFolderNames ) );
            SPFile internalDocumentInStore = web.GetFile( SPUtility.ConcatUrls( pathToInternalDocument, internalDocument.Name ) );
            if (internalDocumentInStore.Exists)
            {
                SPFolder folder = web.GetFolder( pathToInternalDocument );
                folder.Files.Delete( internalDocument.Name );
                DeleteSubFoldersIfEmpty( folder, documentStore);
            }
            else
                PortalLog.LogString( "DALTEDOR.Typical Файл '{0}' не существует в хранилище", pathToInternalDocument );
            }
        }

        private void DeleteSubFoldersIfEmpty( SPFolder folder, SPList documentStore )
        {
            // Stops at the library root, which is never deleted, or at the first folder that still
            // has files or subfolders. After the last file in Title/A/B is removed, B, then A,
            // then Title are deleted if each is empty.
            bool isDocumentsFoldersUrl = folder.Url == documentStore.RootFolder.Url;
            if (!isDocumentsFoldersUrl && folder.Files.Count == 0 && folder.SubFolders.Count == 0)
            {
                SPFolder parentFolder = folder.ParentFolder;
                folder.Delete();
                DeleteSubFoldersIfEmpty( parentFolder, documentStore );
            }
        }
    }
}
