/*
 * Manages document libraries on an SPWeb, addressed by internal name. It checks existence, deletes
 * libraries, reads a root-folder file as text or bytes, uploads from a local path or a byte array,
 * and deletes a file. Every library lookup goes through GetLibraryByInternalName, which turns the
 * name into a web-relative URL and resolves it with ListService. Write operations raise
 * web.AllowUnsafeUpdates around the change and lower it afterwards. Upload and delete build the
 * target folder from web.ServerRelativeUrl and the internal name, so the library's URL segment
 * must equal that name.
 */
namespace DALTEDOR.SharePoint.Interoperation.Service
{
    using System;
    using System.Diagnostics.Contracts;
    using System.IO;

    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;

    using DALTEDOR.Core;
    using DALTEDOR.SharePoint.Interoperation.Constants;

    public class LibraryService
    {
        public virtual void DeleteLibraryIfExist(SPWeb web, string intenralListName)
        {
            // Unsafe updates are enabled before the existence check and switched off afterwards,
            // whether or not the library was found.
            web.AllowUnsafeUpdates = true;
            if (ListServiceInst.IsExist(web, intenralListName))
            {
                SPList library = GetLibraryByInternalName(web, intenralListName);
                library.Delete();
                web.Update();
            }

            web.AllowUnsafeUpdates = false;
        }

        public virtual bool IsExist(SPWeb web, string libInternalName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(libInternalName, "relativeUrl");
            // Any exception from the lookup is swallowed and reported as false.
            try
            {
                SPList lib = GetLibraryByInternalName(web, libInternalName);
                if (lib != null)
                {
                    lib = GetLibraryByInternalName(web, libInternalName);
                    if (lib != null)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        public SPList GetLibraryByInternalName(SPWeb web, string libInternalName)
        {
            // Prefixes a slash to form a web-relative URL; for example, "Shared" becomes
            // "/Shared".
            string url = "/" + libInternalName;
            return ListServiceInst.GetByRelativeUrl(web, url);
        }

        public string GetTextFileContentFromRootFolder(SPWeb web, string libraryInternalName, string fileName)
        {
            SPList library = GetLibraryByInternalName(web, libraryInternalName);

            // The path is the library's root folder URL joined with fileName by
            // SPUtility.ConcatUrls, so a subfolder is reached only if fileName includes it.
            SPFile file = web.GetFile(SPUtility.ConcatUrls(library.RootFolder.Url, fileName));

            if (!file.Exists)
                throw new ApplicationException(string.Format("Файл {0} не найден", file.Url));
            using (Stream stream = file.OpenBinaryStream())
            {
                // StreamReader decodes as UTF-8 by default and honours a byte order mark if the
                // file has one.
                StreamReader reader = new StreamReader(stream);
                return reader.ReadToEnd();
            }
        }

        public byte[] GetByteContentFromRootFolder(SPWeb web, string libraryInternalName, string fileName)
        {
            SPList library = GetLibraryByInternalName(web, libraryInternalName);

            SPFile file = web.GetFile(SPUtility.ConcatUrls(library.RootFolder.Url, fileName));

            if (!file.Exists)
                throw new ApplicationException(string.Format("Файл {0} не найден", file.Url));
            // OpenBinary loads the whole file into memory as one array.
            byte[] bytes = file.OpenBinary();
            return bytes;
        }

        public void AddFileToLibrary(SPWeb web, string libInternalName, string fileFullPath, string fileName)
        {
            // Uploads without overwriting an existing file of the same name.
            this.AddFileToLibrary(web, libInternalName, fileFullPath, fileName, false);
        }

        public void AddFileToLibrary(SPWeb web, string libInternalName, string fileFullPath, string fileName, bool overwrite)
        {
            // The cast yields null when the list is not a document library, and the assertion
            // checks for that.
            SPDocumentLibrary sPDocumentLibrary = GetLibraryByInternalName(web, libInternalName) as SPDocumentLibrary;
            Contract.Assert(sPDocumentLibrary != null, "Выбранный список не является библиотекой документов");
            web.AllowUnsafeUpdates = true;
            using (FileStream stream = File.OpenRead(fileFullPath))
            {
                // For example, a web at /sites/hr and library Docs give /sites/hr/Docs, and the
                // file is added as /sites/hr/Docs/{fileName}.
                string folderUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, "/" + libInternalName);
                web.Files.Add(folderUrl + "/" + fileName, stream, overwrite);
            }

            web.AllowUnsafeUpdates = false;
        }

        public void AddFileToLibrary(SPWeb web, string libInternalName, byte[] file, string fileName, bool overwrite)
        {
            // Same as the path overload but takes the content as bytes. Here unsafe updates are
            // switched on before the library check.
            web.AllowUnsafeUpdates = true;
            SPDocumentLibrary sPDocumentLibrary = GetLibraryByInternalName(web, libInternalName) as SPDocumentLibrary;
            Contract.Assert(sPDocumentLibrary != null, "Выбранный список не является библиотекой документов");
            {
                string folderUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, "/" + libInternalName);
                web.Files.Add(folderUrl + "/" + fileName, file, overwrite);
            }

            web.AllowUnsafeUpdates = false;
        }

        public void DeleteFileFromLibrary(SPWeb web, string libInternalName, string fileName)
        {
            SPDocumentLibrary sPDocumentLibrary = GetLibraryByInternalName(web, libInternalName) as SPDocumentLibrary;
            Contract.Assert(sPDocumentLibrary != null, "Выбранный список не является библиотекой документов");
            {
                string folderUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, "/" + libInternalName);
                SPFile file = web.GetFile(folderUrl + "/" + fileName);
                SPFolder folder = web.GetFolder(folderUrl);
                // The file is taken from the folder's Files collection and removed by deleting its
                // list item, which deletes the document in the library.
                SPFile internalfile = folder.Files[fileName];
                SPListItem listItem = internalfile.Item;
                web.AllowUnsafeUpdates = true;
                listItem.Delete();
                web.AllowUnsafeUpdates = false;
            }
        }

        public ListService ListServiceInst
        {
            get { return new ListService(); }
        }
    }
}
