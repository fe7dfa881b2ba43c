/*
 * Replaces the content of an existing wiki page with the Text property and restores the previous
 * content on rollback. Apply finds the page through GetWikiFile, saves its current text in the
 * shared context under WikiPageTextKey joined with the page url, then writes Text. Rollback finds the page again and writes
 * the saved text back, so both calls must use the same context.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Upgrade element used to write on a existing wiki page
    /// </summary>
    public class WriteOnWikiPage : IUpgardeElement
    {

        /// <summary>
        /// This is the same key string that the HTML-file element uses. It is joined with the page
        /// url, so the text of each page is saved under its own key in a given context.
        /// </summary>
        private const string WikiPageTextKey = "WikiPageText";

        /// <summary>
        /// Url of the wiki page
        /// </summary>
        public string WikiPageUrl { get; set; }
        /// <summary>
        /// Text to write into the wiki. HTML data can be used, it will be set into the SPWikiContent
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Apply the logic for the element
        /// </summary>
        /// <param name="model">Data model to which the element belongs</param>
        /// <param name="web">SharePoint web on which to run the data model</param>
        /// <param name="context">Context of execution of the data model, to share information between elements if needed</param>
        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // The old text is stored in the context before Text overwrites the page, so Rollback
            // has something to write back.
            var file = GetWikiFile(web);

            //Get the content of the current wiki page and save it the context
            context.Add(GetContextKey(file), PageService.GetTextFromWikiPage(file));

            
            //Write the text in the wiki
            PageService.WriteTextToWikiPage(web, file, Text);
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
            
            // This throws if the context lacks the saved text, which is the case when Apply did
            // not run with this context.
            PageService.WriteTextToWikiPage(web, file, (string)context[GetContextKey(file)]);
        }

        /// <summary>
        /// Gets the context key under which the text of the given page is saved
        /// </summary>
        /// <param name="file">SharePoint wiki file</param>
        /// <returns>Context key for the page</returns>
        private string GetContextKey(SPFile file)
        {
            return WikiPageTextKey + ":" + file.ServerRelativeUrl;
        }

        /// <summary>
        /// Gets the wiki page file from the specified WikiPageUrl
        /// </summary>
        /// <param name="web">SharePoint web on which to get the file</param>
        /// <returns>SharePoint wiki file</returns>
        public SPFile GetWikiFile(SPWeb web)
        {
            //Create the path of the page file
            //Create the url until the wiki file
            string wikiPageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, WikiPageUrl);

            //Get the file that represents the wiki page
            SPFile file = web.GetFile(wikiPageUrl);

            // For example, a web at /sites/team and a WikiPageUrl of SitePages/Home.aspx resolve
            // to /sites/team/SitePages/Home.aspx.
            return file;
        }

        /// <summary>
        /// Gets the PageService instance
        /// </summary>
        private PageService PageService
        {
            get
            {
                // Each access builds a fresh PageService instance.
                return new PageService();
            }
        }

    }
}
