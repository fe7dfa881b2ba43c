/*
 * Runs a SharePoint content-deployment import of an exported folder into a destination web. The
 * public Process builds SPImportSettings, then passes them down a chain of protected virtual
 * overloads. The first derives the manifest path and a log file path inside the folder. The next
 * stores those paths on the settings, clears an old log and checks that the folder and manifest
 * exist. The last runs SPImport. Each step is virtual, so a subclass can change the settings or
 * the paths without redoing the rest.
 */
using Microsoft.SharePoint.Deployment;
using DALTEDOR.AB.Common.Util;
using System;
using System.IO;

namespace DALTEDOR.AB.Common.SP10.Migration
{
    public class BaseImportService
    {
        public virtual void Process(string destinationWebUrl, string rootImportFolder)
        {
            CheckHelper.CheckNull(destinationWebUrl, "destinationWebUrl");
            CheckHelper.CheckNull(rootImportFolder, "rootImportFolder");

            SPImportSettings importSettings = CreateImportSettings(destinationWebUrl);

            Process(rootImportFolder, importSettings);
        }

        /// <summary>
        /// Site and web URL are both set to the destination, so the import lands in that web.
        /// FileCompression false makes the import read the loose files at FileLocation rather than
        /// a compressed package. Security, user info and timestamps are imported in full, and
        /// object identity is retained.
        /// </summary>
        protected virtual SPImportSettings CreateImportSettings(string destinationWebUrl)
        {
            CheckHelper.CheckNull(destinationWebUrl, "destinationWebUrl");

            SPImportSettings importSettings = new Microsoft.SharePoint.Deployment.SPImportSettings();
            importSettings.SiteUrl = destinationWebUrl;
            importSettings.WebUrl = destinationWebUrl;
            importSettings.FileCompression = false;
            importSettings.RetainObjectIdentity = true;
            importSettings.CommandLineVerbose = true; 
            importSettings.IncludeSecurity = Microsoft.SharePoint.Deployment.SPIncludeSecurity.All;
            importSettings.UserInfoDateTime = Microsoft.SharePoint.Deployment.SPImportUserInfoDateTimeOption.ImportAll;
            return importSettings;
        }

        protected virtual void Process(string rootImportFolder, SPImportSettings importSettings)
        {
            CheckHelper.CheckNull(rootImportFolder, "rootImportFolder");
            CheckHelper.CheckNull(importSettings, "importSettings");

            string importFilePath = Path.Combine(rootImportFolder, "Manifest.xml");

            // The log name is produced by FileNameHelper from this template and is placed inside
            // the import folder itself.
            string importLogName = FileNameHelper.CreateLogName("ImportLog {0}.txt");
            string logFilePath = Path.Combine(rootImportFolder, importLogName);

            Process(importSettings, rootImportFolder, importFilePath, logFilePath);
        }

        protected virtual void Process(SPImportSettings importSettings
            , string importFolderPath, string importFilePath, string importLogFilePath)
        {
            CheckHelper.CheckNull(importFilePath, "importFilePath");
            CheckHelper.CheckNull(importFolderPath, "importFolderPath");
            CheckHelper.CheckNull(importLogFilePath, "importLogFilePath");
            CheckHelper.CheckNull(importSettings, "importSettings");

            // LogFilePath and FileLocation must be set before Run; the earlier steps only computed
            // them.
            importSettings.LogFilePath = importLogFilePath;
            importSettings.FileLocation = importFolderPath;
                        
            // A failure while deleting the previous log is swallowed so that it cannot stop the
            // import.
            try
            {
                if (File.Exists(importLogFilePath))
                    File.Delete(importLogFilePath);
            }
            catch { }
            
            // A missing folder or manifest ends the call quietly: nothing is imported and no
            // exception is raised.
            if (!PathHelper.IsFolderExist(importFolderPath, false) || !PathHelper.IsFileExist(importFilePath, false))
                return;

            Process(importSettings);
        }

        protected virtual void Process(SPImportSettings importSettings)
        {
            CheckHelper.CheckNull(importSettings, "importSettings");
            try
            {
                Microsoft.SharePoint.Deployment.SPImport spImport = new SPImport(importSettings);
                spImport.Run();
            }
            catch (Exception ex)
            {
                // Any failure from SPImport is rethrown as ApplicationException. Its message
                // includes importSettings.ToString(), and the original exception is kept as the
                // inner exception.
                throw new ApplicationException(string.Format("Ошибка выполнения \"import.Run\" с параметрами {0}", importSettings.ToString()), ex);
            }
        }
    }
}
