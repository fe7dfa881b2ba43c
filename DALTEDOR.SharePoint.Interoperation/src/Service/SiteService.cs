/*
 * Creates site collections from a SiteCreatingData object, either in a web application found by
 * URL or in a given content database, and deletes them.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using DALTEDOR.SharePoint.Interoperation.Entity;


namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class SiteService
    {
        /// <summary>
        /// Создание сайт коллекции
        /// </summary>
        public SPSite CreateSite(string webApplicationUrl, SiteCreatingData creatingData)
        {
            // Lookup resolves the web application from its URL; the new collection is then added
            // through that application's site collection list rather than to a chosen database.
            SPWebApplication webApplication = SPWebApplication.Lookup(new Uri(webApplicationUrl));
            var site = webApplication.Sites.Add(
                creatingData.SiteUrl,
                creatingData.Title,
                creatingData.Description,
                creatingData.LCID,
                creatingData.WebTemplateName,
                creatingData.OwnerLogin,
                creatingData.OwnerName,
                creatingData.OwnerEmail);

            // The returned SPSite is not disposed here; that is left to the caller.
            return site;
        }

        /// <summary>
        /// Создание сайт коллекции
        /// </summary>
        public SPSite CreateSite(SPContentDatabase contentDb, SiteCreatingData creatingData)
        {
            // Takes the same arguments as the other overload, but places the collection in this
            // content database.
            var site = contentDb.Sites.Add(
                creatingData.SiteUrl,
                creatingData.Title,
                creatingData.Description,
                creatingData.LCID,
                creatingData.WebTemplateName,
                creatingData.OwnerLogin,
                creatingData.OwnerName,
                creatingData.OwnerEmail);
            return site;
        }

        /// <summary>
        /// Удаление сайт коллекции
        /// </summary>
        public void DeleteSite(SPSite site)
        {          
            site.Delete();
        }
    }
}
