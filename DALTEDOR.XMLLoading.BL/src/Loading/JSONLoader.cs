/*
 * Loads JSON into a DataTable by converting it with Newtonsoft.Json into XML under an element
 * named Root, then walking the XML tree. If an XPath selector is given, it picks the nodes to
 * search; otherwise every node is tried. A node becomes a row when its attributes or its direct
 * children include every configured field name. Matching uses the FieldInfo name, not its
 * Selector.
 */
using DALTEDOR.XMLLoading.BL;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace DALTEDOR.Loading
{
    public class JSONLoader : IDataLoader
    {
        public DataTable LoadDataFromFile(string path, FieldInfoCollection fieldInfoCollection, string selector)
        {
            // FileShare.Read lets other readers keep the file open. The stream-based overload does
            // the actual work.
            using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return LoadDataFromFile(stream, fieldInfoCollection, selector);
            }
        }

        public DataTable LoadDataFromFile(Stream stream, FieldInfoCollection fieldInfoCollection, string selector)
        {
            // Disposing this reader also closes the caller's stream.
            using (StreamReader reader = new StreamReader(stream))
            {
                DataTable dataTable = new DataTable();
                string[] columns = fieldInfoCollection.Names;

                AddColumnsToTable(dataTable, fieldInfoCollection);

                var jsonText = reader.ReadToEnd();

                // The "Root" wrapper gives the XML a single document element even when the JSON
                // top level has several properties. JSON arrays become repeated elements named
                // after their property.
                XNode docNode = Newtonsoft.Json.JsonConvert.DeserializeXNode(jsonText, "Root");
                XmlDocument doc = new XmlDocument();
                // Parsing the XML text into an XmlDocument makes XPath queries through SelectNodes
                // available.
                doc.LoadXml(docNode.ToString());

                LoadXMLNode(doc, dataTable, columns, selector);
                
                return dataTable;
            }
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
        /// This is a recursive walk. With a selector, the XPath is evaluated from the document, so
        /// paths start at Root, e.g. "/Root/items"; each hit is then walked without a selector.
        /// </summary>
        private void LoadXMLNode(XmlNode node, DataTable table, string[] columnNames, string selector)
        {
            DataRow row = table.NewRow();
            if (!String.IsNullOrWhiteSpace(selector))
            {
                var nodes = node.SelectNodes(selector);
                foreach (XmlNode selectedNode in nodes)
                    LoadXMLNode(selectedNode, table, columnNames, null);
            }
            else
            {

                // Attributes is null for non-element nodes such as text, and
                // TryExtractDataFromNodeCollection treats that as no match.
                var success = TryExtractDataFromNodeCollection(node.Attributes, columnNames, row);

                if (success)
                    table.Rows.Add(row);

                if (node.HasChildNodes)
                {
                    bool success1 = TryExtractDataFromNodeCollection(node.ChildNodes, columnNames, row);
                    if (success1)
                        table.Rows.Add(row);
                    else
                    {
                        // Each child is searched recursively only when the direct children do not
                        // form a row. Rows are therefore taken from the shallowest matching level.
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            LoadXMLNode(child, table, columnNames, selector);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the inner text of every node whose name is a column into the row. A later node
        /// with the same name overwrites an earlier one.
        /// </summary>
        private bool TryExtractDataFromNodeCollection(System.Collections.IEnumerable nodes, string[] columnNames, DataRow row)
        {
            if (nodes != null)
            {
                Dictionary<string, bool> flags = new Dictionary<string, bool>();
                Initialize(flags, columnNames);

                foreach (XmlNode node in nodes)
                {
                    if (columnNames.Contains(node.Name))
                    {

                        row[node.Name] = String.IsNullOrEmpty(node.InnerText) ? "" : node.InnerText;

                        flags[node.Name] = true;
                    }
                }

                return CheckAllFlagsForTrue(flags, "В списке аттрибутов узла найдены не все столбы");
            }
            else return false;
        }

        /// <summary>
        /// There are three outcomes: no column found returns false, all found returns true, and a
        /// partial match throws InvalidDataException. Example: with columns Id and Name, an element
        /// that has only an Id child stops the whole load.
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
    }
}
