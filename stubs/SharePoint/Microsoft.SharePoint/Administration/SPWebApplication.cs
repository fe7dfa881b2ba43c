// Stand-in for Microsoft.SharePoint.Administration.SPWebApplication and SPSiteCollection: the stand-in farm
// answers on any address, and a web application is the site collections under one scheme, host and port.
using System;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint.Administration
{
    public partial class SPWebApplication
    {
        private SPWebApplication(string url)
        {
            Url = url;
        }

        internal string Url { get; }

        public static SPWebApplication Lookup(Uri requestUri) => new SPWebApplication(requestUri.GetLeftPart(UriPartial.Authority));

        public SPSiteCollection Sites => new SPSiteCollection(this);
    }

    public class SPSiteCollection
    {
        private readonly SPWebApplication webApplication;

        internal SPSiteCollection(SPWebApplication webApplication)
        {
            this.webApplication = webApplication;
        }

        /// <summary>
        /// Creates a site collection with its root web. The owner becomes the site's administrator and gets
        /// Full Control; the web gets the standard role definitions.
        /// </summary>
        public SPSite Add(string siteUrl, string title, string description, uint nLCID, string webTemplate, string ownerLogin, string ownerName, string ownerEmail)
        {
            var url = Urls.Normalize(siteUrl.StartsWith("/") ? webApplication.Url + siteUrl : siteUrl);
            if (!Urls.IsUnder(url, webApplication.Url))
                throw new ArgumentException("The site URL " + siteUrl + " is not in the Web application " + webApplication.Url + ".");
            var owner = new UserData { Id = 1, LoginName = ownerLogin, Name = ownerName, Email = ownerEmail, IsSiteAdmin = true };
            var rootWeb = new WebData
            {
                Id = Guid.NewGuid(), Name = "", Title = title, Description = description, WebTemplate = webTemplate,
                HasUniqueRoleAssignments = true, RoleDefinitions = SPRoleDefinitionCollection.Defaults()
            };
            rootWeb.RoleAssignments.Add(new RoleAssignmentData { PrincipalId = owner.Id, RoleDefinitionIds = { 1073741829 } });
            var site = new SiteData { Id = Guid.NewGuid(), Url = url, NextPrincipalId = 2, RootWeb = rootWeb };
            site.Users.Add(owner);
            lock (FarmStore.Sync)
            {
                if (FarmStore.Data.Sites.Any(s => string.Equals(s.Url, url, StringComparison.OrdinalIgnoreCase)))
                    throw new SPException("Another site already exists at " + url + ". Delete this site before attempting to create a new site with the same URL.");
                FarmStore.Data.Sites.Add(site);
            }
            return new SPSite(url);
        }
    }
}
