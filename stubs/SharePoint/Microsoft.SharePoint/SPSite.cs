// Stand-in for Microsoft.SharePoint.SPSite: a site collection of the in-memory farm, opened by URL.
using System;
using System.IO;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public partial class SPSite : IDisposable
    {
        internal readonly SiteData Data;
        private readonly string requestedUrl;

        public SPSite(string requestUrl)
        {
            requestedUrl = Urls.Normalize(requestUrl);
            Data = FarmStore.Data.FindSite(requestedUrl);
            if (Data == null)
                throw new FileNotFoundException("The site " + requestUrl + " could not be found in the Web application.");
        }

        public Guid ID => Data.Id;

        public string Url => Data.Url;

        /// <summary>
        /// Each read gives a new SPWeb, unlike SharePoint, which caches one root web per site.
        /// </summary>
        public SPWeb RootWeb => new SPWeb(this, Data.RootWeb, null, "");

        /// <summary>Opens the web at the URL the site was opened with.</summary>
        public SPWeb OpenWeb()
        {
            var web = RootWeb;
            var rest = requestedUrl.Length > Url.Length ? requestedUrl.Substring(Url.Length + 1) : "";
            foreach (var name in rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var child = web.Data.Webs.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));
                if (child == null) break;
                web = new SPWeb(this, child, web, Urls.Combine(web.RelativePath, child.Name));
            }
            return web;
        }

        internal SPPrincipal GetPrincipal(int id)
        {
            var user = Data.Users.FirstOrDefault(u => u.Id == id);
            if (user != null) return new SPUser(this, user);
            var group = Data.Groups.FirstOrDefault(g => g.Id == id);
            return group == null ? null : new SPGroup(this, group);
        }

        /// <summary>
        /// Frees nothing, unlike SharePoint, which closes the site and frees its resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
