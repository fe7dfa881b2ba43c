/*
 * Uploads a file from a local path into a document library under a given name, and deletes that
 * file on rollback. Each call uses a new LibraryService; no state is kept in the context.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddFileToDocumentLibrary:IUpgardeElement
    {
        /// <summary>
        /// By default an existing file with the same name is not overwritten.
        /// </summary>
        public AddFileToDocumentLibrary()
        {
            IsOverwriteIfExist = false;
        }

        public String LibInternalName { get; set; }

        public String FileFullPath { get; set; }

        public String FileName { get; set; }

        public bool IsOverwriteIfExist { get; set; }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            LibraryServiceInst.AddFileToLibrary(web, LibInternalName, FileFullPath, FileName, IsOverwriteIfExist);
        }

        /// <summary>
        /// Removes the file by FileName alone; nothing from Apply is read from the context.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            LibraryServiceInst.DeleteFileFromLibrary(web, LibInternalName, FileName);
        }

        private LibraryService LibraryServiceInst
        {
            get {
                return new LibraryService();
            }
        }
    }
}
