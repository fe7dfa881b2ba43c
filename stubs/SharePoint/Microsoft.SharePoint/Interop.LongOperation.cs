// Stand-in for Microsoft.SharePoint.SPLongOperation and SPRedirectFlags: the "working on it" page of a long
// operation; ending it redirects the response or writes the closing script to it.
using System;
using System.Web;
using System.Web.UI;

namespace Microsoft.SharePoint
{
    public partial class SPContext
    {
        public bool IsPopUI { get; set; }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    [Flags]
    public enum SPRedirectFlags { Default = 0, CheckUrl = 1, Trusted = 2, RelativeToLayoutsPage = 4, UseSource = 8, DoNotEncodeUrl = 16, DoNotEndResponse = 32, RelativeToLocalizedLayoutsPage = 64, Static = 128 }
}

namespace Microsoft.SharePoint
{
    public partial class SPLongOperation : IDisposable
    {
        private readonly Page page;

        public SPLongOperation(Page page)
        {
            this.page = page;
        }

        public string LeadingHTML { get; set; }
        public string TrailingHTML { get; set; }

        /// <summary>
        /// Begin sends nothing here. SharePoint's Begin instead sends the waiting page to the
        /// client, built from LeadingHTML and TrailingHTML.
        /// </summary>
        public void Begin()
        {
        }

        public void End(string strRedirectPage, Utilities.SPRedirectFlags rgfRedirect, HttpContext context, string queryString)
        {
            var url = string.IsNullOrEmpty(queryString) ? strRedirectPage : strRedirectPage + (strRedirectPage.Contains("?") ? "&" : "?") + queryString;
            context?.Response.Redirect(url, (rgfRedirect & Utilities.SPRedirectFlags.DoNotEndResponse) == 0);
        }

        public void EndScript(string strScript)
        {
            HttpContext.Current?.Response.Write("<script type=\"text/javascript\">" + strScript + "</script>");
        }

        public void Dispose()
        {
        }
    }
}
