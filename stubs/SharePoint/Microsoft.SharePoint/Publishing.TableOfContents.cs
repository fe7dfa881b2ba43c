// Stand-in for Microsoft.SharePoint.Publishing.WebControls.TableOfContentsWebPart: the web part that lists the
// subwebs under the page's web (SPContext's web), LevelsToShow levels deep, each as a link to the web.
using System.Web.UI;
using Microsoft.SharePoint;

namespace Microsoft.SharePoint.Publishing.WebControls
{
    /// <summary>
    /// ShowPages and IncludeHiddenWebs are never read here, unlike SharePoint's web part, where
    /// they add pages and hidden webs to the list.
    /// </summary>
    public class TableOfContentsWebPart : Microsoft.SharePoint.WebPartPages.WebPart
    {
        public int LevelsToShow { get; set; } = 3;
        public bool IncludeHiddenWebs { get; set; }
        public bool ShowPages { get; set; }
        public bool IncludeContentFromStartingLocation { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            var web = SPContext.Current.Web;
            if (IncludeContentFromStartingLocation)
                writer.Write("<a href=\"" + web.ServerRelativeUrl + "\">" + System.Web.HttpUtility.HtmlEncode(web.Title) + "</a>");
            RenderWebs(writer, web, 1);
        }

        private void RenderWebs(HtmlTextWriter writer, SPWeb web, int level)
        {
            if (level > LevelsToShow || web.Webs.Count == 0) return;
            writer.Write("<ul>");
            foreach (SPWeb child in web.Webs)
            {
                writer.Write("<li><a href=\"" + child.ServerRelativeUrl + "\">" + System.Web.HttpUtility.HtmlEncode(child.Title) + "</a>");
                RenderWebs(writer, child, level + 1);
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
