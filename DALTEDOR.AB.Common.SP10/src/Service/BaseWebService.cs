/*
 * Opens a site collection from a full URL and reads either the site ID, the web's server-relative
 * URL or the web's ID. Each method creates its own SPSite, and an SPWeb where it needs one, and
 * disposes them in using blocks after copying the value out.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    /// <summary>
    ///     базовый класс для сервисов по web
    /// </summary>
    public class BaseWebService
    {
        /// <summary>
        ///     получение id сайта
        /// </summary>
        /// <param name="webFullUrl"></param>
        /// <returns></returns>
        public virtual Guid GetSiteId(string webFullUrl)
        {
            CheckHelper.CheckNull(webFullUrl, "webFullUrl");

            // The ID is a value type copied out before the using block disposes the site, so the
            // returned Guid stays valid.
            Guid siteId = Guid.Empty;
            using (SPSite site = new SPSite(webFullUrl))
            {
                siteId = site.ID;
            }
            return siteId;
        }


        /// <summary>
        ///     получение относительного url
        /// </summary>
        /// <param name="webFullUrl"></param>
        /// <returns></returns>
        public virtual string GetRelativeUrl(string webFullUrl)
        {
            CheckHelper.CheckNull(webFullUrl, "webFullUrl");

            string serverRelativeUrl = string.Empty;
            using (SPSite site = new SPSite(webFullUrl))
            {
                // OpenWeb with no arguments opens the web that the URL given to the SPSite
                // constructor points to, which need not be the root web.
                using (SPWeb web = site.OpenWeb())
                {
                    serverRelativeUrl = web.ServerRelativeUrl;
                }
            }
            return serverRelativeUrl;
        }


        /// <summary>
        ///     получение id сайта
        /// </summary>
        /// <param name="webFullUrl"></param>
        /// <returns></returns>
        public virtual Guid GetWebId(string webFullUrl)
        {
            CheckHelper.CheckNull(webFullUrl, "webFullUrl");

            Guid webId = Guid.Empty;
            using (SPSite site = new SPSite(webFullUrl))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    webId = web.ID;
                }
            }
            return webId;
        }
    }
}
