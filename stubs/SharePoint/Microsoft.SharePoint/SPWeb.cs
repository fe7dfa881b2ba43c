// Stand-in for Microsoft.SharePoint.SPWeb: a web of the in-memory farm with its lists, subwebs,
// the site's users and groups, role definitions and role assignments.
using System;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public partial class SPWeb : SPSecurableObject, IDisposable
    {
        internal readonly WebData Data;
        internal readonly SPWeb Parent;
        /// <summary>Path below the site collection ("" for the root web).</summary>
        internal readonly string RelativePath;

        internal SPWeb(SPSite site, WebData data, SPWeb parent, string relativePath)
        {
            Site = site;
            Data = data;
            Parent = parent;
            RelativePath = relativePath;
        }

        public SPSite Site { get; }

        public string Title => Data.Title;

        public string Url => Urls.Combine(Site.Url, RelativePath);

        public string ServerRelativeUrl
        {
            get
            {
                var path = new Uri(Url).AbsolutePath;
                return path.Length > 1 ? path.TrimEnd('/') : path;
            }
        }

        public bool IsRootWeb => Parent == null;

        public bool AllowUnsafeUpdates { get; set; }

        public SPListCollection Lists => new SPListCollection(this);

        public SPWebCollection Webs => new SPWebCollection(this);

        public SPGroupCollection SiteGroups => new SPGroupCollection(Site);

        public SPUserCollection SiteUsers => new SPUserCollection(Site, u => true);

        public SPUserCollection SiteAdministrators => new SPUserCollection(Site, u => u.IsSiteAdmin);

        public SPRoleDefinitionCollection RoleDefinitions => new SPRoleDefinitionCollection(this);

        /// <summary>The web's properties are written through to the content store as they are set.</summary>
        public void Update()
        {
        }

        public void Dispose()
        {
        }

        internal override SecurableData SecurableData => Data;

        internal override SPSecurableObject ParentSecurableObject => Parent;

        internal override SPWeb SecurityWeb => this;
    }
}
