/*
 * Exports a caller-supplied set of loaded SharePoint list items in one export run. The public
 * Process takes the site URL from the first item and builds fixed export settings. It then adds
 * one ListItem export object per item and runs SPExport into a folder named after the first item's
 * parent list. No XML description file is read.
 */
using log4net;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Deployment;
using DALTEDOR.AB.Common.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace DALTEDOR.AB.Common.SP10.Migration
{
    public class BaseExportListItemCollectionService
    {
        /// <summary>
        /// This log file name is fixed, so every export into the same list folder uses the same log
        /// path.
        /// </summary>
        const string LOG_FILE_NAME = "ExportLog.txt";

        public virtual void Process(List<SPListItem> listItemCollection, string rootExportFolder)
        {
            CheckHelper.CheckNull(listItemCollection, "listItemCollection");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            SPExportSettings settings = new Microsoft.SharePoint.Deployment.SPExportSettings();
            // The first item decides the site; an empty list throws ArgumentOutOfRangeException
            // here, before any export object is built.
            settings.SiteUrl = listItemCollection[0].Web.Site.Url;
            settings.ExportMethod = Microsoft.SharePoint.Deployment.SPExportMethodType.ExportAll;
            settings.FileCompression = false;
            settings.OverwriteExistingDataFile = true;
            settings.IncludeSecurity = Microsoft.SharePoint.Deployment.SPIncludeSecurity.All;
            settings.IncludeVersions = Microsoft.SharePoint.Deployment.SPIncludeVersions.All;
            settings.ExcludeDependencies = true;
            settings.CommandLineVerbose = true;

            // The completion message below is printed after a successful run and also after a
            // caught ApplicationException.
            Process(listItemCollection, settings, rootExportFolder);
            Console.WriteLine("");
            Console.WriteLine("Экспорт завершен. Проверьте вывод программы на наличае ошибок в ходе работы.");
        }

        protected virtual void Process(List<SPListItem> listItemCollection, SPExportSettings settings, string rootExportFolder)
        {
            CheckHelper.CheckNull(listItemCollection, "listItemCollection");
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            AddListItemToExportObjectList(listItemCollection, settings, rootExportFolder);
            try
            {
                // The output folder is named after the first item's list, even when later items
                // come from other lists.
                Process(settings, listItemCollection[0].ParentList, rootExportFolder);
            }
            catch (ApplicationException)
            {
                Console.WriteLine();
                Console.WriteLine("Ошибка выполнения процедуры экспортирования подготовленного набора данных!");
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Items are added in list order; rootExportFolder is passed down, but the per-item step
        /// only needs the item and its parent list.
        /// </summary>
        private void AddListItemToExportObjectList(List<SPListItem> listItemCollection, SPExportSettings settings, string rootExportFolder)
        {
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(listItemCollection, "listItemCollection");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            foreach (var listItem in listItemCollection)
            {
                AddListItemToExportObjectList(listItem, settings, rootExportFolder);
            }
        }

        protected virtual void AddListItemToExportObjectList(SPListItem listItem, SPExportSettings settings, string rootExportFolder)
        {
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(listItem, "listItem");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            SPExportObject spExportObject = new Microsoft.SharePoint.Deployment.SPExportObject();
            spExportObject.Type = Microsoft.SharePoint.Deployment.SPDeploymentObjectType.ListItem;
            // The item is identified by its UniqueId GUID rather than its integer ID, with its
            // parent list's ID as parent.
            spExportObject.Id = listItem.UniqueId;
            spExportObject.ParentId = listItem.ParentList.ID;
            settings.ExportObjects.Add(spExportObject);
        }

        private static void Process(SPExportSettings settings, SPList list, string rootExportFolder)
        {
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // The folder name is the list title and list ID joined with '#' and then normalized,
            // the same naming used for whole-list exports.
            string folderName = PathHelper.NormalizeName(list.Title + "#" + list.ID.ToString());
            string folderPath = Path.Combine(rootExportFolder, folderName);
            Directory.CreateDirectory(folderPath);
            settings.FileLocation = folderPath;

            settings.LogFilePath = Path.Combine(folderPath, LOG_FILE_NAME);

            using (Microsoft.SharePoint.Deployment.SPExport spExport = new Microsoft.SharePoint.Deployment.SPExport(settings))
            {
                Console.WriteLine("Please wait ...");
                spExport.Run();
            }
        }
    }
}
