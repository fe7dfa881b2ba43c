// Stand-in for Microsoft.SharePoint.SPWebCollection: the subwebs of a web.
using System;
using System.Collections;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public partial class SPWebCollection : IEnumerable
    {
        private readonly SPWeb web;

        internal SPWebCollection(SPWeb web)
        {
            this.web = web;
        }

        /// <summary>Creates a subweb; with unique permissions it starts with a copy of the parent's role assignments.</summary>
        public SPWeb Add(string strWebUrl, string strTitle, string strDescription, uint nLCID, string strWebTemplate, bool useUniquePermissions, bool bConvertIfThere)
        {
            if (web.Data.Webs.Any(w => string.Equals(w.Name, strWebUrl, StringComparison.OrdinalIgnoreCase)))
                throw new SPException("The Web site address \"" + Urls.Combine(web.ServerRelativeUrl, strWebUrl) + "\" is already in use.");
            // Ignores nLCID and bConvertIfThere, unlike SharePoint, which sets the web's language
            // and can convert an existing folder at the URL.
            var data = new WebData { Id = Guid.NewGuid(), Name = strWebUrl, Title = strTitle, Description = strDescription, WebTemplate = strWebTemplate };
            web.Data.Webs.Add(data);
            var created = Open(data);
            if (useUniquePermissions) created.BreakRoleInheritance(true);
            return created;
        }

        private SPWeb Open(WebData data) => new SPWeb(web.Site, data, web, Urls.Combine(web.RelativePath, data.Name));

        public IEnumerator GetEnumerator() => AllOf().ToList().GetEnumerator();
    }
}
