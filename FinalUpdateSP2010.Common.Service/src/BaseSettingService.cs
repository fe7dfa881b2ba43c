/*
 * Reads the migration settings (two web URLs, a list-info file name, export and import folders and
 * a migrate date) from an XML file when the object is built. The constructor gets the path from
 * the virtual CreateSettingFileFullPath, checks that the file exists, then loads it as an
 * XDocument and hands it to InitProp, which fills the properties. The properties are plain get/set
 * wrappers, so callers may change values after loading.
 */
using DALTEDOR.AB.Common.Util;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace FinalUpdateSP2010.Common.Service
{
    public class BaseSettingService
    {
        #region Variables 

        /// <summary>
        /// File name joined to the folder from PathHelper.GetConsoleExecutablePath in
        /// CreateSettingFileFullPath.
        /// </summary>
        private const string SETTINGS_FILE = "Settings.xml";

        private string _SourceWebUrl;
        private string _DestinationWebUrl;

        private DateTime _MigrateDate;

        private string _ListInfoCollectionFile;
        private string _RootExportFolder;
        private string _RootImportFolder;

        #endregion

        #region Constructor

        /// <summary>
        /// All loading happens here. A missing file raises FileNotFoundException, and any error
        /// while reading is rethrown as ApplicationException carrying the path, with the original
        /// as inner exception.
        /// </summary>
        public BaseSettingService()
        {
            string settingsFileFullPath = this.CreateSettingFileFullPath();
            if (File.Exists(settingsFileFullPath))
            {
                try
                {
                    InitProp(settingsFileFullPath);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(String.Format("Read setting error form file \"{0}\"! ", settingsFileFullPath), ex);
                }
            }
            else
            {
                throw new FileNotFoundException(String.Format("File \"{0}\" not found! ", settingsFileFullPath));
            }
        }

        private void InitProp(string settingsFileFullPath)
        {
            CheckHelper.CheckNull(settingsFileFullPath, "settingsFileFullPath");

            XDocument settingsFile = XDocument.Load(settingsFileFullPath);

            this.InitProp(settingsFile);
        }

        /// <summary>
        /// Each value comes from a direct child of the root, matched by local name only, so a
        /// namespace on the element does not matter. Single throws when a child is absent or
        /// repeated, and the constructor turns that into ApplicationException.
        /// </summary>
        private void InitProp(XDocument settingsFile)
        {
            CheckHelper.CheckNull(settingsFile, "settingsFile");

            XElement rootEl = settingsFile.Root;

            this.SourceWebUrl = rootEl.Elements().Where(el => (el.Name.LocalName == "sourceWebUrl")).Single().Value.ToString();
            this.DestinationWebUrl = rootEl.Elements().Where(el => (el.Name.LocalName == "destinationWebUrl")).Single().Value.ToString();

            this.ListInfoCollectionFile = rootEl.Elements().Where(el => (el.Name.LocalName == "listInfoCollectionFile")).Single().Value.ToString();
            this.RootExportFolder = rootEl.Elements().Where(el => (el.Name.LocalName == "rootExportFolder")).Single().Value.ToString();
            this.RootImportFolder = rootEl.Elements().Where(el => (el.Name.LocalName == "rootImportFolder")).Single().Value.ToString();
            // DateTime.Parse follows the current culture, so a day/month string may be read
            // differently on machines with different regional settings.
            this.MigrateDate = DateTime.Parse(rootEl.Elements().Where(el => (el.Name.LocalName == "migrateDate")).Single().Value);
        }

        /// <summary>
        /// Virtual so a subclass can point at another file. It runs from the base constructor,
        /// before any derived constructor body, so an override cannot rely on fields that body
        /// sets.
        /// </summary>
        protected virtual string CreateSettingFileFullPath()
        {
            string exeDir = PathHelper.GetConsoleExecutablePath();
            return Path.Combine(exeDir, SETTINGS_FILE);
        }

        #endregion

        #region Properties

        public string SourceWebUrl
        {
            get
            {
                return _SourceWebUrl;
            }
            set
            {
                _SourceWebUrl = value;
            }
        }

        public string DestinationWebUrl
        {
            get
            {
                return _DestinationWebUrl;
            }
            set
            {
                _DestinationWebUrl = value;
            }
        }

        public DateTime MigrateDate
        {
            get
            {
                return _MigrateDate;
            }
            set
            {
                _MigrateDate = value;
            }
        }

        public string ListInfoCollectionFile
        {
            get
            {
                return _ListInfoCollectionFile;
            }
            set
            {
                _ListInfoCollectionFile = value;
            }
        }

        public string RootExportFolder
        {
            get
            {
                return _RootExportFolder;
            }
            set
            {
                _RootExportFolder = value;
            }
        }

        public string RootImportFolder
        {
            get
            {
                return _RootImportFolder;
            }
            set
            {
                _RootImportFolder = value;
            }
        }

        #endregion
    }
}
