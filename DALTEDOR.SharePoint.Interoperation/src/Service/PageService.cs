/*
 * Creates, finds and deletes pages in site libraries. Wiki pages go into a library found by title,
 * or into the web's SitePages library when no title is given. Web part pages go into a library
 * found by internal name, and their layout is then written to the WebPartPageTemplate field. All
 * page URLs are built by GetPageUrl, which adds the .aspx extension when it is missing. Writes
 * turn on AllowUnsafeUpdates only around the change.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.AB.Common.SP10.Service;
using DALTEDOR.Core;
using DALTEDOR.SharePoint.Interoperation.Entity;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Страницы сайта: удаление, вики-страницы (создание, удаление, текст), страницы веб-частей в библиотеке.
    /// </summary>
    public class PageService : BasePageService
    {
        /// <summary>
        /// The item field that holds a wiki page's HTML content.
        /// </summary>
        private const string WikiField = "WikiField";

        public virtual void DeleteIfExist(SPWeb web, string pageUrl)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(pageUrl, "pageUrl");
            SPFile file = web.GetFile(pageUrl);
            // A missing file is not an error; the method just returns.
            if (!file.Exists) return;
            web.AllowUnsafeUpdates = true;
            file.Delete();
            web.AllowUnsafeUpdates = false;
        }

        public virtual SPFile CreateEmptyWikiPage(SPWeb web, string pageName, string libraryTitle)
        {
            return AddPage(web, GetWikiLibrary(web, libraryTitle), pageName, SPTemplateFileType.WikiPage);
        }

        public virtual void DeleteWikiPage(SPWeb web, string pageName, string libraryTitle)
        {
            DeleteIfExist(web, GetPageUrl(GetWikiLibrary(web, libraryTitle), pageName));
        }

        /// <summary>The library with this title; with none, the web's own wiki library Site Pages (the main menu's FAQ page goes to SitePages).</summary>
        private static SPList GetWikiLibrary(SPWeb web, string libraryTitle)
        {
            // SitePages is combined with the web's server-relative URL, so the library that is
            // found belongs to this web and not to the root site.
            return libraryTitle == null ? web.GetList(SPUtility.ConcatUrls(web.ServerRelativeUrl, "SitePages")) : web.Lists[libraryTitle];
        }

        public virtual string GetTextFromWikiPage(SPFile file)
        {
            CheckHelper.CheckNull(file, "file");
            // Returns null when the field is empty or does not hold a string.
            return file.Item[WikiField] as string;
        }

        public virtual void WriteTextToWikiPage(SPWeb web, SPFile file, string text)
        {
            CheckHelper.CheckNull(file, "file");
            web.AllowUnsafeUpdates = true;
            SPListItem item = file.Item;
            item[WikiField] = text;
            item.Update();
            web.AllowUnsafeUpdates = false;
        }

        public virtual SPFile AddPageToLibrary(SPWeb web, string pageName, string libraryInternalName, PageLayouts layout)
        {
            // IsLibrary = true makes the internal name resolve to a library at the site root
            // rather than under Lists.
            SPList library = new ListService { IsLibrary = true }.GetByInternalName(web, libraryInternalName);
            SPFile page = AddPage(web, library, pageName, SPTemplateFileType.StandardPage);
            web.AllowUnsafeUpdates = true;
            // The layout is stored as its integer value; this runs even when AddPage returned a
            // page that already existed.
            page.Item["WebPartPageTemplate"] = (int)layout;
            page.Item.Update();
            web.AllowUnsafeUpdates = false;
            return page;
        }

        private static string GetPageUrl(SPList library, string pageName)
        {
            // For example, "FAQ" in a library whose root is "/sites/a/SitePages" gives
            // "/sites/a/SitePages/FAQ.aspx".
            return SPUtility.ConcatUrls(library.RootFolder.ServerRelativeUrl, pageName.EndsWith(".aspx") ? pageName : pageName + ".aspx");
        }

        private SPFile AddPage(SPWeb web, SPList library, string pageName, SPTemplateFileType templateFileType)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(library, "library");
            CheckHelper.CheckNull(pageName, "pageName");
            string pageUrl = GetPageUrl(library, pageName);
            SPFile page = web.GetFile(pageUrl);
            // An existing page is returned unchanged, so calling this again does not replace the
            // page or its content.
            if (page.Exists) return page;
            web.AllowUnsafeUpdates = true;
            page = library.RootFolder.Files.Add(pageUrl, templateFileType);
            web.AllowUnsafeUpdates = false;
            return page;
        }
    }
}
