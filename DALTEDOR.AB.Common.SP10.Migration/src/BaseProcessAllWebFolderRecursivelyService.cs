/*
 * Walks a folder and all its subfolders depth-first, handling a folder's own files before
 * descending. Each file whose extension is in the target list goes to a per-file step, which by
 * default queues it as a File export object. Subclasses can override the per-file step or the
 * extension list.
 */
using Microsoft.SharePoint;
using System.Collections.Generic;
using System.Linq;
using System;
using Microsoft.SharePoint.Deployment;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Migration
{
    public class BaseProcessAllWebFolderRecursivelyService
    {
        public virtual void Process(SPExportSettings settings, SPFolder rootFolder)
        {
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootFolder, "rootFolder");

            // Copying the files into a list first lets an override delete files without altering
            // the collection being enumerated.
            List<SPFile> allFiles = rootFolder.Files.Cast<SPFile>().ToList();

            foreach (SPFile file in allFiles)
            {
                // For "site.master" the last dot gives ".master", which is matched exactly and
                // case-sensitively; names without a dot are skipped.
                int extentionIndex = file.Name.LastIndexOf(".");
                if (extentionIndex < 0) continue;
                String fileExtention = file.Name.Substring(extentionIndex);
                if (TargetFileExtention.IndexOf(fileExtention) == -1) continue;
                
                // One page with this exact name is always excluded.
                if (file.Name == "Часто задаваемые вопросы.aspx") continue;
                
                this.Process(settings, rootFolder, file);
            }

            foreach (SPFolder folder in rootFolder.SubFolders)
            {
                this.Process(settings, folder);
            }
        }

        protected virtual void Process(SPExportSettings settings, SPFolder folder, SPFile file)
        {
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(folder, "folder");
            CheckHelper.CheckNull(file, "file");
            
            SPExportObject exportObject = new SPExportObject();

            exportObject.Type = SPDeploymentObjectType.File;
            exportObject.Id = file.UniqueId;
            // The parent id links the exported file to the folder that contains it.
            exportObject.ParentId = folder.UniqueId;

            settings.ExportObjects.Add(exportObject);
        }

        public virtual List<String> TargetFileExtention
        {
            get
            {
                return new List<String>() { ".master" };
            }
        }
    }
}
