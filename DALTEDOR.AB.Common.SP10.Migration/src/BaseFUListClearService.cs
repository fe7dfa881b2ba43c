/*
 * Runs an inherited per-list operation over every list described in an XML file against a
 * destination web, then empties that web's recycle bins. The file path is resolved beside the
 * console executable and loaded. Each child of its root supplies an "id" GUID, and the base class
 * method Process(web, listId, isResetIntId) is called for each one with the isResetIntId flag
 * passed through unchanged.
 */
using log4net;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Service;
using DALTEDOR.AB.Common.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace DALTEDOR.AB.Common.SP10.Migration
{
    public class BaseFUListClearService : BaseListClearService
    {
        public virtual void Process(string listInfoCollectionFile, string destinationWebUrl, bool isResetIntId)
        {
            CheckHelper.CheckNull(listInfoCollectionFile, "listInfoCollectionFile");
            CheckHelper.CheckNull(destinationWebUrl, "destinationWebUrl");
            CheckHelper.CheckNull(isResetIntId, "isResetIntId");

            // There is no existence check here; a missing file surfaces as an exception from
            // XDocument.Load.
            string fullFileName = Path.Combine(PathHelper.GetConsoleExecutablePath(), listInfoCollectionFile);            
            
            ProcessCollection(fullFileName, destinationWebUrl, isResetIntId);
        }

        public virtual void ProcessCollection(string listInfoCollectionFilePath, string webUrl, bool isResetIntId)
        {
            CheckHelper.CheckNull(listInfoCollectionFilePath, "listInfoCollectionFilePath");

            XDocument xDocument = XDocument.Load(listInfoCollectionFilePath);
            Process(xDocument, webUrl, isResetIntId);
        }

        public virtual void Process(XDocument listInfoCollectionFile, string webUrl, bool isResetIntId)
        {
            CheckHelper.CheckNull(listInfoCollectionFile, "listInfoCollectionFile");
            XElement rootXml = listInfoCollectionFile.Root;
            Process(rootXml, webUrl, isResetIntId);
        }

        protected virtual void Process(XElement rootElement, string webUrl, bool isResetIntId)
        { 
            CheckHelper.CheckNull(rootElement, "rootElement");

            IEnumerable<XElement> listInfoCollection = rootElement.Elements();
            using (SPSite spSite = new SPSite(webUrl))
            {
                using (SPWeb spWeb = spSite.OpenWeb())
                {
                    // Recycle bins are emptied only after every list has been handled; an
                    // exception from any list skips the remaining lists and both DeleteAll calls.
                    Process(spWeb, listInfoCollection, isResetIntId);
                    // The web-level bin is emptied first, then the site collection's bin.
                    spWeb.RecycleBin.DeleteAll();
                    spSite.RecycleBin.DeleteAll();
                }
            }
        }

        private void Process(SPWeb web, IEnumerable<XElement> listInfoCollection, bool isResetIntId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listInfoCollection, "listInfoCollection");

            foreach (XElement listInfo in listInfoCollection)
            {
                // The title is printed before the id is parsed, so a missing "title" attribute
                // throws here, before the list is touched.
                Console.WriteLine(@"List ""{0}"" operating ...", listInfo.Attribute("title").Value);
                Process(web, listInfo, isResetIntId);
            }
        }

        protected virtual void Process(SPWeb web, XElement listInfo, bool isResetIntId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listInfo, "listInfo");                        

            // A missing "id" attribute or a value that is not a GUID throws and stops the loop.
            Guid listId = new Guid(listInfo.Attribute("id").Value);
            Process(web, listId, isResetIntId);
        }
    }
}
