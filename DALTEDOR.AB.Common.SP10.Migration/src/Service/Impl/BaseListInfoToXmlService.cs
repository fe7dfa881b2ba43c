/*
 * Writes list info records into an XML file next to the console executable, merging them into the
 * file's existing listInfoCollection root when there is one. Each record becomes a listInfo
 * element whose attributes are the record's public properties and whose text is its title. Any
 * earlier element with the same text is replaced.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Linq;
using System.IO;
using DALTEDOR.AB.Common.Entity;
using DALTEDOR.AB.Common.Util;
using System;
using System.Collections.Generic;
using DALTEDOR.AB.Common.SP10.Migration.Service;

namespace DALTEDOR.AB.Common.SP10.Migration.Service.Impl
{
    public class BaseListInfoToXmlService : IListInfoToXml
    {
        #region Constants

        private const String ROOT_MAME = "listInfoCollection";

        private const String ELEMENT_MAME = "listInfo";

        #endregion

        #region IListInfoToXml Members

        public virtual void Process(
            List<ListInfo> listInfoCollection
            , String outputFileName)
        {
            // Loading an existing file first keeps the entries written on earlier runs; the whole
            // document is then saved back over the same path.
            String path = Path.Combine(PathHelper.GetConsoleExecutablePath(), outputFileName);

            XDocument file = new XDocument();
            if (File.Exists(path))
            {
                file = XDocument.Load(path);
            }

            this.Process(listInfoCollection, file);

            file.Save(path);
        }

        #endregion

        #region Protected Methods

        protected virtual void Process(List<ListInfo> listInfoCollection, XDocument outputFile)
        {
            XElement rootElement = new XElement(ROOT_MAME);
            // An existing root is reused only if its local name matches; otherwise a new root is
            // added to the document.
            if ((outputFile.Root != null) && (outputFile.Root.Name.LocalName == ROOT_MAME))
            {
                rootElement = outputFile.Root;
            }
            else
            {
                outputFile.Add(rootElement);
            }

            this.Process(listInfoCollection, rootElement);
        }

        protected virtual void Process(List<ListInfo> listInfoCollection, XElement rootElement)
        {
            foreach (var listInfo in listInfoCollection)
            {
                this.Process(listInfo, rootElement);
            }
        }

        protected virtual void Process(ListInfo listInfo, XElement rootElement)
        {
            Console.WriteLine("Title: {0}", listInfo.title);

            // Entries are matched by their text, which holds the title, so a rerun replaces a list
            // with the same title even if its id differs.
            var doubleElements = rootElement.Descendants().Where(el => el.Value == listInfo.title);
            if (doubleElements != null && doubleElements.Count() > 0) { doubleElements.Remove(); }

            List<XAttribute> xAttrViewCollection = new List<XAttribute>();

            Type t = listInfo.GetType();
            PropertyInfo[] props = t.GetProperties();
            foreach (PropertyInfo prop in props)
            {
                // Each public property becomes an attribute named after it, with null values
                // written as empty strings; the import service reads the title and id attributes
                // back from these elements.
                xAttrViewCollection.Add(new XAttribute(prop.Name, (prop.GetValue(listInfo, null) ?? String.Empty).ToString()));
            }

            XElement listInfoElement = new XElement(ELEMENT_MAME, xAttrViewCollection.ToArray(), listInfo.title);

            rootElement.Add(listInfoElement);
        }

        #endregion
    }
}
