/*
 * Exports files from a source web into a folder using SharePoint content deployment. The top-level
 * Process opens the site and web, builds the export settings, fills the export object list by
 * walking the web's folder tree, and then runs SPExport. Each step is a virtual method, so
 * subclasses can change the settings or which objects are selected, while the final run stays
 * private.
 */
using System;
using System.Xml.Linq;
using DALTEDOR.AB.Common.Util;
using System.Collections.Generic;
using Microsoft.SharePoint.Deployment;
using Microsoft.SharePoint;
using System.IO;

namespace DALTEDOR.AB.Common.SP10.Migration
{
    public class BaseExportListCollectionByOneItemService : BaseExportListCollectionService
    {
        protected override void Process(IEnumerable<XElement> listInfoCollection, String sourceWebUrl, String rootExportFolder)
        {
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            Guid rootWebId = new Guid();

            using (SPSite site = new SPSite(sourceWebUrl))
            using (SPWeb web = site.OpenWeb())
            {
                rootWebId = web.ID;

                this.Process(site, web, listInfoCollection, sourceWebUrl, rootExportFolder);
            }

            // Reached only when the export returns without throwing; the message asks the user to
            // check the program output for errors.
            Console.WriteLine("");
            Console.WriteLine("Экспорт завершен. Проверьте вывод программы на наличае ошибок в ходе работы.");
        }

        protected virtual void Process(SPSite site, SPWeb web, IEnumerable<XElement> listInfoCollection, String sourceWebUrl, String rootExportFolder)
        {
            CheckHelper.CheckNull(site, "site");
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            SPExportSettings settings = this.CreateExportSettings(sourceWebUrl, rootExportFolder);

            this.Process(site, web, listInfoCollection, settings, rootExportFolder);
        }

        protected virtual SPExportSettings CreateExportSettings(String sourceWebUrl, String rootExportFolder)
        {
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // creating the exportsettings
            SPExportSettings settings = new SPExportSettings();
            settings.SiteUrl = sourceWebUrl;
            // ExportAll exports the listed objects in full rather than only the changes since an
            // earlier export.
            settings.ExportMethod = SPExportMethodType.ExportAll;
            settings.FileLocation = rootExportFolder;
            // Without compression the export is written as separate files in the export folder,
            // and existing data files there are overwritten on reruns.
            settings.FileCompression = false;
            settings.OverwriteExistingDataFile = true;
            // Permissions and every version of each file go into the export, and dependencies are
            // kept so that referenced items are exported too.
            settings.IncludeSecurity = SPIncludeSecurity.All;
            settings.IncludeVersions = SPIncludeVersions.All;
            settings.ExcludeDependencies = false;
            settings.CommandLineVerbose = true;

            // The log goes into the same export folder, under a name the helper builds from this
            // template.
            String logFileName= FileNameHelper.CreateLogName("ExportLog {0}.txt");

            settings.LogFilePath = Path.Combine(rootExportFolder, logFileName);

            return settings;
        }

        protected virtual void Process(SPSite site, SPWeb web, IEnumerable<XElement> listInfoCollection, SPExportSettings settings, String rootExportFolder)
        {
            CheckHelper.CheckNull(site, "site");
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // Objects have to be queued into the settings before the run below, which exports what
            // the list holds.
            this.AddToExportObjectList(site, web, listInfoCollection, settings, rootExportFolder);

            Process(settings);
        }

        protected virtual void AddToExportObjectList(SPSite site, SPWeb web, IEnumerable<XElement> listInfoCollection, SPExportSettings settings, String rootExportFolder)
        {
            CheckHelper.CheckNull(site, "site");
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // Clearing first means only the files found by this walk are exported, even if the
            // settings object is reused.
            settings.ExportObjects.Clear();

            // The walk adds one File export object for each matching file under the web's root
            // folder and its subfolders.
            ProcessAllWebFolderRecursivelyService.Process(settings, web.RootFolder);
        }

        private static void Process(SPExportSettings settings)
        {
            CheckHelper.CheckNull(settings, "settings");

            // starting the export process
            using (SPExport export = new SPExport(settings))
            {
                Console.WriteLine("Please wait ...");
                // The SPExport is disposed whether Run returns or throws.
                export.Run();
            }
        }

        /// <summary>
        /// Creates a new walker on each access; with this base type, only files ending in .master
        /// are queued.
        /// </summary>
        public BaseProcessAllWebFolderRecursivelyService ProcessAllWebFolderRecursivelyService
        {
            get
            {
                return new BaseProcessAllWebFolderRecursivelyService();
            }
        }
    }
}
