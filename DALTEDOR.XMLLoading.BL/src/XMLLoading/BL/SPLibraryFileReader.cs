/*
 * Loads a configured file from a SharePoint document library and parses it with the loader that
 * matches the setting's FileFormat. The file is looked up by the setting's FilePath inside the
 * Files_Sync_Library folder of the given web.
 */
using Microsoft.SharePoint;
using DALTEDOR.Loading;
using System.Data;
using System.IO;

namespace DALTEDOR.XMLLoading.BL
{
    public class SPLibraryFileReader : IDataReader
    {
        private SPWeb libraryWeb;

        public ListSyncSetting setting { get; set; }

        public SPLibraryFileReader(SPWeb web, ListSyncSetting setting)
        {
            this.libraryWeb = web;
            this.setting = setting;
        }

        public DataTable Read()
        {
            SPFile file = GetFileFromLibrary(libraryWeb, setting.FilePath);

            using (Stream stream = file.OpenBinaryStream((SPOpenBinaryOptions)4))
            {
                // Format names must match exactly in lower case, so "XML" is rejected. The CSV
                // loader takes no selector.
                switch (setting.FileFormat)
                {
                    case "xml": return new XMLLoader().LoadDataFromFile(stream, setting.FieldInfoCollection, setting.Selector);
                    case "csv": return new CSVLoader().LoadDataFromFile(stream, setting.FieldInfoCollection);
                    case "json": return new JSONLoader().LoadDataFromFile(stream, setting.FieldInfoCollection, setting.Selector);
                    default: throw new FileLoadException("Not supported file format");
                }
            }
        }

        private SPFile GetFileFromLibrary(SPWeb web, string path)
        {
            const string linkToFilesLibraryFolder = "Files_Sync_Library/";
            SPFolder folder = web.Folders[linkToFilesLibraryFolder];

            // path is resolved within the file collection of that folder.
            return folder.Files[path];
        }
    }
}
