/*
 * Reads a semicolon-separated text file into a DataTable whose string columns come from a
 * FieldInfoCollection. Both public overloads look for a byte order mark to choose an encoding,
 * rewind the stream, and pass a StreamReader to ReadData. ReadData checks the header row against
 * the configured field names and then copies the matching cells row by row. The selector parameter
 * is part of the shared loader signature and is not read here.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using DALTEDOR.XMLLoading.BL;

namespace DALTEDOR.Loading
{
    /// <summary>
    /// Represents CSV file loader
    /// </summary>
    public class CSVLoader : IDataLoader
    {
        /// <summary>
        /// Read data values fromt the CSV file specified by <paramref name="path"/>
        /// </summary>
        /// <param name="path">Absolute path to the CSV file</param>
        /// <param name="fieldInfoCollection">Fields, that must exist in the loaded file</param>
        /// <returns>If succeeded, returns <see cref="DataTable"/> containing data from specified CSV file</returns>
        /// <exception cref="ArgumentException"><paramref name="path"/> is null or empty</exception>
        /// <exception cref="InvalidDataException">File at the <paramref name="path"/> has invalid CSV format</exception>       
        public DataTable LoadDataFromFile(string path, FieldInfoCollection fieldInfoCollection, string selector = null)
        {
            // The file is opened read-only with no FileShare argument. The stream and reader are
            // closed when the method returns or throws.
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                
                Encoding encoding = Encoding.UTF8;
                // Files shorter than four bytes skip detection and are read as UTF-8. Example: a
                // three-byte file "a;b" never reaches the byte checks.
                if (stream.Length >= 4)
                {
                    var firstFourBytes = new byte[4];
                    stream.Read(firstFourBytes, 0, 4);

                    // The checks run in order and the first match wins. Anything without a
                    // recognised mark falls back to code page 1251.
                    if (firstFourBytes[0] == 0x2b && firstFourBytes[1] == 0x2f && firstFourBytes[2] == 0x76)
                        encoding = Encoding.UTF7;
                    else if (firstFourBytes[0] == 0xef && firstFourBytes[1] == 0xbb && firstFourBytes[2] == 0xbf)
                        encoding = Encoding.UTF8;
                    else if (firstFourBytes[0] == 0xff && firstFourBytes[1] == 0xfe)
                        encoding = Encoding.Unicode;

                    else if (firstFourBytes[0] == 0xfe && firstFourBytes[1] == 0xff)
                        encoding = Encoding.BigEndianUnicode;

                    else if (firstFourBytes[0] == 0x00 && firstFourBytes[1] == 0x00 && firstFourBytes[2] == 0xfe && firstFourBytes[3] == 0xff)
                        encoding = Encoding.UTF32;
                    else encoding = Encoding.GetEncoding(1251);

                    // Rewinding lets the reader start at byte zero. Without it, the four bytes
                    // consumed by detection would be lost from the header line.
                    stream.Seek(0, SeekOrigin.Begin);
                }
                
                using (StreamReader reader = new StreamReader(stream, encoding))
                {
                    return ReadData(reader, fieldInfoCollection);
                }
            }
        }

        /// <summary>
        /// Detection is the same as in the path overload. The caller's stream must support Length
        /// and Seek, and it is closed when the reader here is disposed.
        /// </summary>
        public DataTable LoadDataFromFile(Stream stream, FieldInfoCollection fieldInfoCollection, string selector = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (stream.Length >= 4)
            {
                var firstFourBytes = new byte[4];
                stream.Read(firstFourBytes, 0, 4);

                if (firstFourBytes[0] == 0x2b && firstFourBytes[1] == 0x2f && firstFourBytes[2] == 0x76)
                    encoding = Encoding.UTF7;
                else if (firstFourBytes[0] == 0xef && firstFourBytes[1] == 0xbb && firstFourBytes[2] == 0xbf)
                    encoding = Encoding.UTF8;
                else if (firstFourBytes[0] == 0xff && firstFourBytes[1] == 0xfe)
                    encoding = Encoding.Unicode;

                else if (firstFourBytes[0] == 0xfe && firstFourBytes[1] == 0xff)
                    encoding = Encoding.BigEndianUnicode;

                else if (firstFourBytes[0] == 0x00 && firstFourBytes[1] == 0x00 && firstFourBytes[2] == 0xfe && firstFourBytes[3] == 0xff)
                    encoding = Encoding.UTF32;
                else encoding = Encoding.GetEncoding(1251);

                // The stream is moved to its absolute start, not back to the position it had on
                // entry.
                stream.Seek(0, SeekOrigin.Begin);
            }

            using (StreamReader reader = new StreamReader(stream, encoding))
            {
                return ReadData(reader, fieldInfoCollection);
            }
        }

        /// <summary>
        /// The first line is the header. Every configured field name must appear among its titles;
        /// extra titles are allowed, and their cells are dropped. Example: with header
        /// "Id;Name;Note", fields Id and Name, and row "7;Ann;x", the table gets Id "7" and Name
        /// "Ann".
        /// </summary>
        private DataTable ReadData(StreamReader reader, FieldInfoCollection fieldInfoCollection)
        {
            DataTable dataTable = new DataTable();
            // StringSplitOptions.None keeps empty cells, so "a;;c" gives three entries and column
            // positions stay aligned. Splitting is done purely on ';'.
            string[] columns = reader.ReadLine().Split(new[] { ';' }, StringSplitOptions.None);

            string[] columnNames = fieldInfoCollection.Names;
            bool CheckColumnMapping = ValidateColumnMapping(columns, columnNames);
            if (!CheckColumnMapping)
                throw new InvalidDataException(String.Format("Column does not exists at the specified csv file"));

            AddColumnsToTable(dataTable, fieldInfoCollection);

            var index = 1;
            while (!reader.EndOfStream)
            {
                var rows = reader.ReadLine().Split(new[] { ';' }, StringSplitOptions.None);
                if (columns.Length != rows.Length)
                    throw new InvalidDataException(String.Format("Row at line: {0} contains other number of columns, than it headers line", index));

                DataRow datarow = dataTable.NewRow();
                for (int i = 0; i < columns.Length; i++)
                {
                    // Cells under titles that are not configured fields are skipped. Empty cells
                    // are stored as empty strings, not DBNull.
                    if (dataTable.Columns.Contains(columns[i]))
                        datarow[columns[i]] = rows[i];
                }
                // Key fields are Unique columns, so a repeated key value makes Add throw a
                // ConstraintException.
                dataTable.Rows.Add(datarow);
                index++;
            }
            return dataTable;
        }

        private bool ValidateColumnMapping(string[] titles, string[] columnNames)
        {
            foreach (var columnName in columnNames)
            {
                if (!titles.Contains(columnName))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Creates one nullable string column per configured field, in collection order. Fields
        /// flagged IsKey get a uniqueness constraint on their column.
        /// </summary>
        private void AddColumnsToTable(DataTable table, FieldInfoCollection fieldInfoCollection)
        {
            var columns = fieldInfoCollection.Names;
            foreach (var column in columns)
            {
                DataColumn col = new DataColumn(column, typeof(string));
                col.AllowDBNull = true;
                col.Caption = column;
                col.Unique = fieldInfoCollection.GetByName(column).IsKey;
                table.Columns.Add(col);
            }
        }
    }
}
