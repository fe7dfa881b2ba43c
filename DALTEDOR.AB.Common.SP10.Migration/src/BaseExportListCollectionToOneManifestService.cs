/*
 * Exports a set of SharePoint lists in a single export run, so all of them land in one package in
 * the root export folder instead of one folder per list. File loading and XML parsing come
 * unchanged from the base class; only the step after parsing is overridden. The source web is
 * opened just to read its ID. Settings are then built from the source web URL, one export object
 * is added per list element, and SPExport runs once.
 */
using log4net;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Deployment;
using DALTEDOR.AB.Common.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace DALTEDOR.AB.Common.SP10.Migration
{
    public class BaseExportListCollectionToOneManifestService : BaseExportListCollectionService
    {
        protected override void Process(IEnumerable<XElement> listInfoCollection, string sourceWebUrl, string rootExportFolder)
        {
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");
            
            // Only the web's ID is kept. Site and web are disposed before the export starts, and
            // the export reaches the site again through settings.SiteUrl.
            Guid rootWebId = new Guid();
            using (SPSite spSite = new SPSite(sourceWebUrl))
            {
                using (SPWeb spWeb = spSite.OpenWeb())
                {
                    rootWebId = spWeb.ID;
                }
            }

            // The base class's per-list chain on an open SPWeb is not used on this path.
            Process(rootWebId, listInfoCollection, sourceWebUrl, rootExportFolder);
            Console.WriteLine("");
            Console.WriteLine("Экспорт завершен. Проверьте вывод программы на наличае ошибок в ходе работы.");
        }

        protected virtual void Process(Guid webId, IEnumerable<XElement> listInfoCollection, string sourceWebUrl, string rootExportFolder)
        { 
            CheckHelper.CheckNull(webId, "webId");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");            

            SPExportSettings settings = CreateExportSettings(sourceWebUrl, rootExportFolder);
            Process(webId, listInfoCollection, settings, rootExportFolder);            
        }

        protected virtual SPExportSettings CreateExportSettings(string sourceWebUrl, string rootExportFolder)
        {
            CheckHelper.CheckNull(sourceWebUrl, "sourceWebUrl");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");
            SPExportSettings settings = new Microsoft.SharePoint.Deployment.SPExportSettings();
            // Unlike the base class, SiteUrl is the source web URL as given, not the site
            // collection URL read from the web.
            settings.SiteUrl = sourceWebUrl;
            settings.ExportMethod = Microsoft.SharePoint.Deployment.SPExportMethodType.ExportAll;
            // All lists share this one folder, and OverwriteExistingDataFile lets a new run write
            // over an earlier export there.
            settings.FileLocation = rootExportFolder;
            settings.FileCompression = false;
            settings.OverwriteExistingDataFile = true;
            settings.IncludeSecurity = Microsoft.SharePoint.Deployment.SPIncludeSecurity.All;
            settings.IncludeVersions = Microsoft.SharePoint.Deployment.SPIncludeVersions.All;
            settings.ExcludeDependencies = true;
            settings.CommandLineVerbose = true;

            // A single log covers the whole run and sits in the root export folder.
            string logName = FileNameHelper.CreateLogName("ExportLog {0}.txt");
            settings.LogFilePath = Path.Combine(rootExportFolder, logName);

            return settings;
        }        

        protected virtual void Process(Guid webId, IEnumerable<XElement> listInfoCollection, SPExportSettings settings, string rootExportFolder)
        {
            CheckHelper.CheckNull(webId, "webId");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // Every export object is added before the one Run call, so a bad list entry throws
            // before anything is exported.
            AddToExportObjectList(webId, listInfoCollection, settings, rootExportFolder);
            Process(settings);
        }

        protected virtual void AddToExportObjectList(Guid webId, IEnumerable<XElement> listInfoCollection, SPExportSettings settings, string rootExportFolder)
        {
            CheckHelper.CheckNull(webId, "web");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // The list is cleared once, before the loop, so it holds exactly this collection's
            // entries; unlike the base class, it is not cleared per list.
            settings.ExportObjects.Clear();
            foreach (XElement listInfo in listInfoCollection)
            {
                AddToExportObjectList(webId, settings, listInfo, rootExportFolder);
            }
        }

        protected virtual void AddToExportObjectList(Guid webId, SPExportSettings settings, XElement listInfo, string rootExportFolder)
        {
            CheckHelper.CheckNull(webId, "webId");
            CheckHelper.CheckNull(settings, "settings");
            CheckHelper.CheckNull(listInfo, "listInfo");
            CheckHelper.CheckNull(rootExportFolder, "rootExportFolder");

            // The parsing rules match the base class: a missing "id" attribute or a non-GUID value
            // throws, and no export runs. The "title" attribute is not read on this path.
            // Duplicate ids are added as separate export objects.
            Guid listId = new Guid(listInfo.Attribute("id").Value);

            Microsoft.SharePoint.Deployment.SPExportObject spExportObject = new Microsoft.SharePoint.Deployment.SPExportObject();
            spExportObject.Type = Microsoft.SharePoint.Deployment.SPDeploymentObjectType.List;
            spExportObject.Id = listId;
            // ParentId is the same web ID for every entry, so all listed lists are expected to
            // live in that one web.
            spExportObject.ParentId = webId;
            settings.ExportObjects.Add(spExportObject);
        }

        private static void Process(Microsoft.SharePoint.Deployment.SPExportSettings settings)
        {
            CheckHelper.CheckNull(settings, "settings");

            // There is no catch here: any exception from Run reaches the caller, and the
            // completion message in the override is not printed.
            using (Microsoft.SharePoint.Deployment.SPExport spExport = new Microsoft.SharePoint.Deployment.SPExport(settings))
            {
                Console.WriteLine("Please wait ...");
                spExport.Run();
            }
        }
    }
}
