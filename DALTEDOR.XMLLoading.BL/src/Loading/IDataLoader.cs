/*
 * Contract for loaders that build a DataTable from a file path or an open stream, shaped by the
 * field settings and a selector.
 */
using System.Data;
using System.IO;

namespace DALTEDOR.Loading
{
    public interface IDataLoader
    {
        DataTable LoadDataFromFile(string path, XMLLoading.BL.FieldInfoCollection fieldInfoCollection, string selector);
        DataTable LoadDataFromFile(Stream stream, XMLLoading.BL.FieldInfoCollection fieldInfoCollection, string selector);
    }
}
