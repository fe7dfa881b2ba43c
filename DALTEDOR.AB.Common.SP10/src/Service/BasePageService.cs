/*
 * Small page-level helpers: absolute URLs for application pages under a web's _layouts folder,
 * copying a query string into a StringDictionary, and setting a web's welcome page.
 */
using System;
using System.Collections.Specialized;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Administration;
using System.Web;
using DALTEDOR.AB.Common.Util;


namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BasePageService
    {
        public virtual string GetUrl(SPWeb web, string relativeUrl)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            // e.g. web "/sites/a" and "x/Page.aspx" become "/sites/a/_layouts/x/Page.aspx", then
            // an absolute URL on the web's site collection.
            return web.Site.MakeFullUrl(SPUtility.ConcatUrls(web.ServerRelativeUrl, "_layouts/" + relativeUrl));
        }
        public virtual StringDictionary ConvertQueryString(NameValueCollection queryString)
        {
            CheckHelper.CheckNull(queryString, "queryString");
            StringDictionary result = new StringDictionary();
            foreach (String key in queryString.AllKeys)
            {
                // A query item without a name, such as "?flag", has a null key and is skipped,
                // because StringDictionary does not accept null keys.
                if (key == null) continue;
                result.Add(key, queryString[key]);
            }
            return result;
        }
        public virtual void SetAsHome(SPWeb web, string relativePageUrl)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativePageUrl, "relativePageUrl");
            SPFolder rootFolder = web.RootFolder;
            rootFolder.WelcomePage = relativePageUrl;
            // The new welcome page path is relative to the web's root folder and takes effect only
            // once the folder is updated.
            rootFolder.Update();
        }
    }
}
