/*
 * Reads a sync source from a local path. It picks a loader by the setting's format string and
 * returns that loader's DataTable.
 */
using System.Data;
using System.IO;
using DALTEDOR.Loading;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint;
using DALTEDOR.Repository;

namespace DALTEDOR.XMLLoading.BL
{
    public class FileReader : IDataReader
    {
        public ListSyncSetting setting { get; set; }
        
        public FileReader(ListSyncSetting setting)
        {
            this.setting = setting;
        }
 

        public DataTable Read()
        {
            // The format must match exactly, case included, so "XML" or "Csv" falls to the default
            // branch and throws FileLoadException.
            switch (setting.FileFormat)
            {
                case "xml":
                    return new XMLLoader().LoadDataFromFile(setting.FilePath, setting.FieldInfoCollection, setting.Selector);
                case "csv":
                    // The CSV loader gets a null selector, so the setting's Selector plays no part
                    // for this format.
                    return new CSVLoader().LoadDataFromFile(setting.FilePath, setting.FieldInfoCollection, null);
                case "json":
                    return new JSONLoader().LoadDataFromFile(setting.FilePath, setting.FieldInfoCollection, setting.Selector);
                default:
                    throw new FileLoadException("Not supported file format");
            }

        }
    }
}
