/*
 * Loads an XML document into a DataTable of configured string columns, using each field's Selector
 * to find its value on a candidate node. A non-empty load selector picks the row nodes by XPath,
 * and each of them must yield a full row. Without a load selector, every node in the tree is tried
 * and complete matches become rows. For each field, an attribute of that name is tried before a
 * relative XPath, and CheckAllFlagsForTrue decides between no row, a row, or an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Data;
using DALTEDOR.XMLLoading.BL;

namespace DALTEDOR.Loading
{
    /// <summary>
    /// Represents XML file loader
    /// </summary>
    public class XMLLoader : IDataLoader
    {
        /// <summary>
        /// Read data values fromt the XML file specified by <paramref name="path"/>
        /// </summary>
        /// <param name="path">Absolute path to the XML file</param>
        /// <param name="fieldInfoCollection">Fields, that must exist in the loaded file</param>
        /// <returns>If succeeded, returns <see cref="DataTable"/> containing data from specified XML file</returns>
        /// <exception cref="ArgumentException"><paramref name="path"/> is null or empty</exception>
        /// <exception cref="XmlException">File at the <paramref name="path"/> has invalid XML format</exception>
        public DataTable LoadDataFromFile(string path, FieldInfoCollection fieldInfoCollection, string selector)
        {
            // FileShare.Read lets other processes keep reading the file while it is loaded.
            using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return LoadDataFromFile(stream, fieldInfoCollection, selector);
            }
        }

        public DataTable LoadDataFromFile(Stream stream, FieldInfoCollection fieldInfoCollection, string selector)
        {
            DataTable dataTable = new DataTable();

            AddColumnsToTable(dataTable, fieldInfoCollection);
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities referenced by the
            // document.
            doc.XmlResolver = null;

            doc.Load(stream);

            Dictionary<string, string> columnNameToSelectorDict = new Dictionary<string, string>();
            // Maps each column name to its Selector. Duplicate names never get this far, because
            // AddColumnsToTable already rejects them with DuplicateNameException.
            Array.ForEach(fieldInfoCollection.All, @field => columnNameToSelectorDict.Add(@field.Name, @field.Selector));
            LoadXMLNode(doc, dataTable, columnNameToSelectorDict, selector);
            
            return dataTable;
        }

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

        /// <summary>
        /// When selector is set, rows come only from the nodes it selects, with no recursion. When
        /// it is empty, the method recurses into every child, and unlike the JSON loader it keeps
        /// descending below nodes that already produced a row.
        /// </summary>
        private void LoadXMLNode(XmlNode node, DataTable table, Dictionary<string, string> columnNameToSelectorDict, string selector)
        {
            DataRow row = table.NewRow();
            if (!String.IsNullOrWhiteSpace(selector))
            {
                // A bare name becomes a search anywhere in the document. Example: "item" becomes
                // "//item", while "items/item" and "order-line" count as expressions and stay as
                // given, the latter because of its hyphen.
                if (!ContainsSpecialCharacters(selector))
                    selector = "//" + selector;

                var nodes = node.SelectNodes(selector);
                foreach (XmlNode selectedNode in nodes)
                {
                    row = table.NewRow();
                    var success = TryExtractDataFromNode(selectedNode, columnNameToSelectorDict, row);
                    // A selected node with none of the fields is an error here, whereas the walk
                    // without a selector simply skips such nodes.
                    if (!success)
                        throw new InvalidDataException("Невозможно создать запись из элементов соответсвующих селектору");
                    table.Rows.Add(row);
                }
            }
            else
            {
                bool success = TryExtractDataFromNode(node, columnNameToSelectorDict, row);
                if (success)
                    table.Rows.Add(row);

                if (node.HasChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                        LoadXMLNode(child, table, columnNameToSelectorDict, selector);
                }
            }
        }

        /// <summary>
        /// For each field, the attribute form "@" + Selector is tried first, then Selector as an
        /// XPath relative to root. Example: for Selector "id", an attribute id="5" is read before
        /// any child element id is looked at.
        /// </summary>
        private bool TryExtractDataFromNode(XmlNode root, Dictionary<string, string> columnNameToSelectorDict, DataRow row)
        {
            if (root == null) return false;

            Dictionary<string, bool> flags = new Dictionary<string, bool>();
            Initialize(flags, columnNameToSelectorDict.Keys.ToArray());

            foreach (var pair in columnNameToSelectorDict)
            {
                bool foundAsAttribute = TrySetFieldFromNodeToRow(root, row, "@" + pair.Value, pair.Key);
                if (foundAsAttribute)
                    flags[pair.Key] = foundAsAttribute;
                else flags[pair.Key] = TrySetFieldFromNodeToRow(root, row, pair.Value, pair.Key);
            }

            return CheckAllFlagsForTrue(flags, "В списке аттрибутов узла найдены не все столбы");
        }

        private bool TrySetFieldFromNodeToRow(XmlNode root, DataRow row, string selector, string columnName)
        {
            XmlNode selectedNode = root.SelectSingleNode(selector);
            if (selectedNode == null) return false;
            else
            {
                // Empty inner text is stored as String.Empty. A field that was found but empty
                // therefore differs from a missing one, which stays DBNull.
                row[columnName] = String.IsNullOrEmpty(selectedNode.InnerText) ? String.Empty : selectedNode.InnerText;

                return true;
            }
        }

        /// <summary>
        /// Returns false when no field was found and true when all were. A partial match throws
        /// InvalidDataException, which aborts the whole load.
        /// </summary>
        private bool CheckAllFlagsForTrue(Dictionary<string, bool> flags, string errorMessage)
        {
            if (flags.Values.Any(value => value))
            {
                if (!flags.Values.All(value => value))
                    throw new InvalidDataException(errorMessage);

                return true;
            }
            else return false;

        }

        private void Initialize(Dictionary<string, bool> flags, string[] columnNames)
        {
            foreach (var name in columnNames)
                flags[name] = false;
        }

        /// <summary>
        /// Any of these characters, or the substrings "div" and "mod", mark the selector as XPath.
        /// The substring test also matches plain names that contain them, e.g. "individual".
        /// </summary>
        private bool ContainsSpecialCharacters(string selector)
        {
            if (selector.Contains('/')) return true;
            else if (selector.Contains('[')) return true;
            else if (selector.Contains(']')) return true;

            else if (selector.Contains('*')) return true;
            else if (selector.Contains('(')) return true;
            else if (selector.Contains(')')) return true;

            else if (selector.Contains('@')) return true;
            else if (selector.Contains(':')) return true;

            else if (selector.Contains('+')) return true;
            else if (selector.Contains('-')) return true;
            else if (selector.Contains("div")) return true;
            else if (selector.Contains("mod")) return true;
            else return false;
        }
    }
}
