/*
 * Imports a set of exported lists into a destination web, driven by an XML file whose root's child
 * elements each describe one list. Each element's title and id attributes name the subfolder that
 * holds that list's exported data. The base import service's Process(url, folder) is then called
 * once per element, in document order.
 */
namespace FinalUpdateSP2010.Common.Service
{
    using System.IO;
    using System;
    using DALTEDOR.AB.Common.Util;
    using System.Xml.Linq;
    using DALTEDOR.AB.Common.SP10.Migration;

	public class BaseImportListCollectionService : BaseImportService {
        public virtual void Process(string destinationWebUrl, string rootImportFolder, string listInfoCollectionFile)
        {
            CheckHelper.CheckNull(destinationWebUrl, "destinationWebUrl");
            CheckHelper.CheckNull(rootImportFolder, "rootImportFolder");
            CheckHelper.CheckNull(listInfoCollectionFile, "listInfoCollectionFile");

            // The file name is resolved relative to the console executable's location.
            String filePath = Path.Combine(PathHelper.GetConsoleExecutablePath(), listInfoCollectionFile);
            
            XElement rootElement = XDocument.Load(filePath).Root;

            this.Process(destinationWebUrl, rootImportFolder, rootElement);
        }

        protected virtual void Process(String destinationWebUrl, String rootImportFolder, XElement listInfoCollection)
        {
            CheckHelper.CheckNull(destinationWebUrl, "destinationWebUrl");
            CheckHelper.CheckNull(rootImportFolder, "rootImportFolder");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");

            foreach (var childElement in listInfoCollection.Elements())
            {
                this.Process(childElement, destinationWebUrl, rootImportFolder);
            }
        }

        protected virtual void Process(XElement listInfo, String destinationWebUrl, String rootImportFolder)
        {
            CheckHelper.CheckNull(listInfo, "listInfo");
            CheckHelper.CheckNull(destinationWebUrl, "destinationWebUrl");
            CheckHelper.CheckNull(rootImportFolder, "rootImportFolder");

            // For title "Docs" and id "42" the name starts as "Docs#42" before normalising; a
            // missing title or id attribute throws a NullReferenceException.
            String folderName = PathHelper.NormalizeName(listInfo.Attribute("title").Value + "#" + listInfo.Attribute("id").Value);
            String folderPath = Path.Combine(rootImportFolder, folderName);

            this.Process(destinationWebUrl, folderPath);
        }
	}
}
