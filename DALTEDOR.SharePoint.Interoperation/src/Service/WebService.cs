/*
 * Resolves identifiers and the server-relative URL of a SharePoint site from its full URL, and
 * creates or deletes subsites. The lookup methods each open their own SPSite and SPWeb inside
 * using blocks, copy one value out and dispose the objects before returning, so nothing they open
 * outlives the call. CreateWeb and DeleteWeb work on an SPWeb the caller supplies and switch on
 * AllowUnsafeUpdates for the change, putting the previous value back afterwards.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Entity;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Операции над сайтами типа SPWeb
    /// </summary>
    public class WebService
    {
        public virtual Guid GetSiteId(string webFullUrl)
        {
            Core.CheckHelper.CheckNull(webFullUrl, "webFullUrl");
            var webId = Guid.Empty;
            using (var oSPSite = new SPSite(webFullUrl))
            {
                // Returns the ID of the site collection that contains the URL, not of the subsite
                // the URL names; GetWebId returns that one.
                webId = oSPSite.ID;
            }
            return webId;
        }

        public virtual string GetRelativeUrl(string webFullUrl)
        {
            Core.CheckHelper.CheckNull(webFullUrl, "webFullUrl");
            string result = string.Empty;
            using (var oSPSite = new SPSite(webFullUrl))
            {
                // OpenWeb with no arguments opens the web that the URL given to SPSite points at.
                using (var oWeb = oSPSite.OpenWeb())
                {
                    result = oWeb.ServerRelativeUrl;
                }
            }
            return result;
        }


        public virtual Guid GetWebId(string webFullUrl)
        {
            Core.CheckHelper.CheckNull(webFullUrl, "webFullUrl");
            var webId = Guid.Empty;
            using (var oSPSite = new SPSite(webFullUrl))
            {
                using (var oWeb = oSPSite.OpenWeb())
                {
                    webId = oWeb.ID;
                }
            }
            return webId;
        }
        /// <summary>
        /// Создать сайт
        /// </summary>
        /// <param name="web"></param>
        /// <param name="creatingData"></param>
        public SPWeb CreateWeb(SPWeb web, WebCreatingData creatingData)
        {
            bool bUnsafe = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;
            // The returned SPWeb is a new object, and the caller is responsible for disposing it.
            SPWeb newWeb = web.Webs.Add(creatingData.WebRelativeUrl, creatingData.WebTitle, creatingData.WebDescription, creatingData.LCID, creatingData.WebTemplateName, creatingData.IsUseUniquePermission, creatingData.IsConvertIfThere);
            web.AllowUnsafeUpdates = bUnsafe;
            return newWeb;
        }

        /// <summary>
        /// Удалить сайт
        /// </summary>
        /// <param name="web"></param>
        public void DeleteWeb(SPWeb web)
        {
            bool bUnsafe = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;
            web.Delete();

            web.AllowUnsafeUpdates = bUnsafe;
        }

      

    }
}
