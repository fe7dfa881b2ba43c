// Stand-in for Microsoft.SharePoint.Publishing's site-map provider (PortalSiteMapProvider, PortalSiteMapNode,
// NodeTypes), called members only: an ASP.NET SiteMapProvider whose root is an Area node for the current web
// (SPContext.Current.Web). The stand-in web has no publishing pages or headings, so a node has no children of its own.
using System.Web;

namespace Microsoft.SharePoint.Publishing
{
    [System.Flags]
    public enum NodeTypes
    {
        None = 0,
        Area = 1,
        Page = 2
    }
}

namespace Microsoft.SharePoint.Publishing.Navigation
{
    public class PortalSiteMapNode : SiteMapNode
    {
        public PortalSiteMapNode(SiteMapProvider provider, string key, string url, string title, NodeTypes type)
            : base(provider, key, url, title)
        {
            Type = type;
        }

        public NodeTypes Type { get; }
    }

    public class PortalSiteMapProvider : SiteMapProvider
    {
        public override SiteMapNode FindSiteMapNode(string rawUrl) => rawUrl == RootNode.Url ? RootNode : null;

        public override SiteMapNodeCollection GetChildNodes(SiteMapNode node) => new SiteMapNodeCollection();

        public override SiteMapNode GetParentNode(SiteMapNode node) => null;

        protected override SiteMapNode GetRootNodeCore()
        {
            var web = SPContext.Current.Web;
            return new PortalSiteMapNode(this, web.ID.ToString(), web.ServerRelativeUrl, web.Title, NodeTypes.Area);
        }
    }
}
