/*
 * Reads a sync source over HTTP from the setting's FilePath. It picks a loader by the same format
 * strings as the file reader and feeds it the response stream.
 */
using System.Data;
using System.IO;
using System.Net;
using DALTEDOR.Loading;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint;
using DALTEDOR.Repository;

namespace DALTEDOR.XMLLoading.BL
{
    public class WebReader : IDataReader
    {
        public ListSyncSetting setting { get; set; }

        public WebReader(ListSyncSetting setting)
        {
            this.setting = setting;
        }

        public DataTable Read()
        {
            // FilePath must hold an absolute HTTP or HTTPS address here. GetResponse throws
            // WebException on failure or on an error status.
            HttpWebRequest req = WebRequest.CreateHttp(setting.FilePath);
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse();

            using (Stream input = resp.GetResponseStream())
            {
                using (StreamReader rd = new StreamReader(input))
                {
                    // Format matching is exact and case-sensitive. An unknown format throws after
                    // the response has already been fetched.
                    switch (setting.FileFormat)
                    {
                        case "xml":
                            return new XMLLoader().LoadDataFromFile(input, setting.FieldInfoCollection, setting.Selector);
                        case "csv":
                            // Only CSV gets a seekable in-memory copy rewound to the start. The
                            // XML and JSON loaders read the network stream directly.
                            MemoryStream copy = new MemoryStream();
                            input.CopyTo(copy);
                            copy.Position = 0;
                            return new CSVLoader().LoadDataFromFile(copy, setting.FieldInfoCollection, null);
                        case "json":
                            return new JSONLoader().LoadDataFromFile(input, setting.FieldInfoCollection, setting.Selector);
                        default:
                            throw new FileLoadException("Not supported file format");
                    }
                }
            }

        }
    }
}
