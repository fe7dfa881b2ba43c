/*
 * Exports a set of SharePoint lists, one export run per list, each into its own subfolder of a
 * root folder. A list-description XML file beside the console executable is loaded, and each child
 * of its root is read for an id and a title. A single SPExportSettings object is built once for
 * the opened web and reused for every list; its export objects, file location and log path are
 * replaced before each run. The public Process is the entry point, and the protected virtual
 * overloads form a chain of steps that subclasses can override one at a time.
 */
using log4net;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace DALTEDOR.AB.Common.SP10.Migration
{
    public class BaseExportListCollectionService
    {
        public virtual void Process(string sourceWebUrl, string rootExportFolder, string listInfoCollectionFile)
        {
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");
            CheckHelper.CheckNull(listInfoCollectionFile, "listInfoCollectionFile");
            // The file name is resolved against the console executable's folder, not the current
            // directory; if listInfoCollectionFile is already an absolute path, Path.Combine
            // returns it unchanged.
            string fullFileName = Path.Combine(PathHelper.GetConsoleExecutablePath(), listInfoCollectionFile);
            // A missing file stops the whole export before any SharePoint connection is opened.
            if (File.Exists(fullFileName))
            {
                ProcessCollection(sourceWebUrl, rootExportFolder, fullFileName);
            }
            else
                throw new ApplicationException(string.Format(@"File ""{0}"" not found! ", fullFileName));
        }

        protected virtual void ProcessCollection(string sourceWebUrl, string rootExportFolder, string listCollectionFullFilePath)
        {
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");
            CheckHelper.CheckNull(listCollectionFullFilePath, "listCollectionFullFilePath");

            XDocument xDocument = XDocument.Load(listCollectionFullFilePath);
            // Only the direct children of the root are taken, whatever their element name; each is
            // expected to carry "id" and "title" attributes.
            IEnumerable<XElement> xElements = xDocument.Root.Elements();
            Process(xElements, sourceWebUrl, rootExportFolder);
        }

        protected virtual void Process(IEnumerable<XElement> listInfoCollection, string sourceWebUrl, string rootExportFolder)
        {
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");
            // Site and web are disposed when the export chain returns or throws; the completion
            // message below is printed only on normal return.
            using (SPSite spSite = new SPSite(sourceWebUrl))
            {
                using (SPWeb spWeb = spSite.OpenWeb())
                {
                    Process(spWeb, listInfoCollection, rootExportFolder);
                }
            }
            Console.WriteLine("");
            Console.WriteLine("Экспорт завершен. Проверьте вывод программы на наличае ошибок в ходе работы.");
        }

        protected virtual void Process(SPWeb web, IEnumerable<XElement> listInfoCollection, string rootExportFolder)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // One settings instance is shared by every list export. The options set here stay
            // fixed for all runs, while ExportObjects, FileLocation and LogFilePath are changed
            // per list further down.
            Microsoft.SharePoint.Deployment.SPExportSettings settings = new Microsoft.SharePoint.Deployment.SPExportSettings();
            // SiteUrl is the site collection URL, not the web URL passed in, so the list's parent
            // web is identified by web.ID on each export object instead.
            settings.SiteUrl = web.Site.Url;
            settings.ExportMethod = Microsoft.SharePoint.Deployment.SPExportMethodType.ExportAll;
            settings.FileCompression = false;
            settings.OverwriteExistingDataFile = true;
            settings.IncludeSecurity = Microsoft.SharePoint.Deployment.SPIncludeSecurity.All;
            settings.IncludeVersions = Microsoft.SharePoint.Deployment.SPIncludeVersions.All;
            settings.ExcludeDependencies = true;
            settings.CommandLineVerbose = true;

            Process(web, listInfoCollection, settings, rootExportFolder);
        }

        protected virtual void Process(SPWeb web, IEnumerable<XElement> listInfoCollection, Microsoft.SharePoint.Deployment.SPExportSettings settings, string rootExportFolder)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            foreach (XElement listInfo in listInfoCollection)
            {
                // Without this Clear the export objects would accumulate, and the third run, for
                // example, would export the third list together with the first two.
                settings.ExportObjects.Clear();
                Process(web, settings, listInfo, rootExportFolder);
            }
        }

        protected virtual void Process(SPWeb web, Microsoft.SharePoint.Deployment.SPExportSettings settings, XElement listInfo, string rootExportFolder)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(listInfo, "listInfo");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // A missing "id" attribute gives a NullReferenceException and a value that is not a
            // GUID string gives a FormatException; neither is caught below, so either one ends the
            // loop over the remaining lists.
            Guid listId = new Guid(listInfo.Attribute("id").Value);

            Microsoft.SharePoint.Deployment.SPExportObject spExportObject = new Microsoft.SharePoint.Deployment.SPExportObject();
            spExportObject.Type = Microsoft.SharePoint.Deployment.SPDeploymentObjectType.List;
            spExportObject.Id = listId;
            spExportObject.ParentId = web.ID;
            settings.ExportObjects.Add(spExportObject);

            // Only ApplicationException is caught: the error message is printed and the loop
            // continues with the next list. Any other exception from folder setup or the export
            // propagates and ends the whole run.
            try
            {
                Process(settings, listInfo, rootExportFolder);
            }
            catch (ApplicationException)
            {
                Console.WriteLine();
                Console.WriteLine("Ошибка выполнения процедуры экспортирования подготовленного набора данных!");
                Console.WriteLine();
            }
        }

        private static void Process(Microsoft.SharePoint.Deployment.SPExportSettings settings, XElement listInfo, string rootExportFolder)
        {
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");
            CheckHelper.CheckNull(listInfo, "listInfo");

            // Title and id are joined with '#' before normalization, e.g. title Tasks gives
            // "Tasks#" followed by the id. The id part keeps the folders of lists with equal
            // titles apart.
            string folderName = PathHelper.NormalizeName(listInfo.Attribute("title").Value + "#" + listInfo.Attribute("id").Value);
            string folderPath = Path.Combine(rootExportFolder, folderName);
            // CreateDirectory does nothing if the folder already exists, and
            // OverwriteExistingDataFile lets a rerun write over an earlier export in it.
            Directory.CreateDirectory(folderPath);
            settings.FileLocation = folderPath;

            string logName = FileNameHelper.CreateLogName("ExportLog {0}.txt");
            // The log file goes into the list's own folder, next to that list's export data.
            settings.LogFilePath = Path.Combine(folderPath, logName);

            // SPExport is disposed after Run returns or throws.
            using (Microsoft.SharePoint.Deployment.SPExport spExport = new Microsoft.SharePoint.Deployment.SPExport(settings))
            {
                Console.WriteLine("Please wait ...");
                spExport.Run();
            }
        }
    }
}
