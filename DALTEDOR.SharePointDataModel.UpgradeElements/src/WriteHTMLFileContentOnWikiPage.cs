/*
 * Replaces the text of an existing wiki page with the contents of a local HTML file, and puts the
 * earlier text back on rollback. Apply locates the page through GetWikiFile, stores its current
 * text in the shared context under WikiPageTextKey joined with the page url, reads the whole file, then writes it to the
 * page. Rollback locates the same page again and writes the stored text back, so it needs the
 * context that Apply filled.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Upgrade element used to write the HTML file content to a existing wiki page
    /// </summary>
    public class WriteHTMLFileContentOnWikiPage : IUpgardeElement
    {
        /// <summary>
        /// Joined with the page url, so the text of each page is saved under its own key in a given context.
        /// </summary>
        private const string WikiPageTextKey = "WikiPageText";

        /// <summary>
        /// Url of the wiki page
        /// </summary>
        public string WikiPageUrl { get; set; }
        /// <summary>
        /// Local path of the HTML file
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Apply the logic for the element
        /// </summary>
        /// <param name="model">Data model to which the element belongs</param>
        /// <param name="web">SharePoint web on which to run the data model</param>
        /// <param name="context">Context of execution of the data model, to share information between elements if needed</param>
        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // The old text is saved before the file is read or the page is written.
            var file = GetWikiFile(web);

            //Get the content of the current wiki page and save it the context
            context.Add(WikiPageTextKey + ":" + file.ServerRelativeUrl, PageService.GetTextFromWikiPage(file));

            //Get the html file data
            string htmlFileContent = "";

            // FileMode.Open throws if FilePath does not exist, and FileShare.Read lets other
            // readers open the file while blocking writers until it is closed.
            using (FileStream reader = File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (StreamReader sr = new StreamReader(reader))
                {
                    htmlFileContent = sr.ReadToEnd();
                }
            }

            //Write the html file content in the wiki
            PageService.WriteTextToWikiPage(web, file, htmlFileContent);
        }

        /// <summary>
        /// Rollback a previous Apply() call
        /// </summary>
        /// <param name="model">Data model to which the element belongs</param>
        /// <param name="web">SharePoint web on which to run the data model</param>
        /// <param name="context">Context of execution of the data model, to share information between elements if needed</param>
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var file = GetWikiFile(web);

            // Apply must have run with this same context, because the lookup throws when the saved
            // text is missing, before the page is touched.
            PageService.WriteTextToWikiPage(web, file, (string)context[WikiPageTextKey + ":" + file.ServerRelativeUrl]);
        }

        /// <summary>
        /// Gets the wiki page file from the specified WikiPageUrl
        /// </summary>
        /// <param name="web">SharePoint web on which to get the file</param>
        /// <returns>SharePoint wiki file</returns>
        public SPFile GetWikiFile(SPWeb web)
        {
            //Create the url until the wiki file
            string wikiPageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, WikiPageUrl);

            //Get the file that represents the wiki page
            SPFile file = web.GetFile(wikiPageUrl);

            // For example, a web at /sites/team and a WikiPageUrl of SitePages/Home.aspx give
            // /sites/team/SitePages/Home.aspx.
            return file;
        }

        /// <summary>
        /// Gets the PageService instance
        /// </summary>
        private PageService PageService
        {
            get
            {
                // A new PageService is created on every access, so no state carries over between
                // reading the page and writing it.
                return new PageService();
            }
        }

    }
}
