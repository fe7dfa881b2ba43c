// Stand-in for the pages of a list in Microsoft.SharePoint (each view's .aspx file and the display, edit and new forms
// that SharePoint makes with the list): a page is a file of the web, kept from the first time it is opened, so web
// parts can be put on it.
using System;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public partial class SPFile
    {
        /// <summary>The list's view or form page at the web-relative path, or null when the list has no such page.</summary>
        private static ItemData ViewPage(SPWeb web, SPList list, string path)
        {
            if (list == null || !list.Views.Cast<SPView>().Select(v => v.Url).Concat(list.Forms.Cast<SPForm>().Select(f => f.Url))
                    .Any(url => string.Equals(url, path, StringComparison.OrdinalIgnoreCase))) return null;
            var page = new ItemData { UniqueId = Guid.NewGuid(), Name = path, Content = new byte[0], FileSystemObjectType = (int)SPFileSystemObjectType.File };
            web.Data.Files.Add(page);
            // A view's page shows the list through a list view web part, a form's through a list form web part, titled as the list.
            var view = list.Views.Cast<SPView>().FirstOrDefault(v => string.Equals(v.Url, path, StringComparison.OrdinalIgnoreCase));
            var form = list.Forms.Cast<SPForm>().FirstOrDefault(f => string.Equals(f.Url, path, StringComparison.OrdinalIgnoreCase));
            new WebPartPages.SPLimitedWebPartManager(web, page).AddWebPart(view != null
                ? new WebPartPages.XsltListViewWebPart { Title = list.Title, ListId = list.ID, ListName = list.ID.ToString("B").ToUpperInvariant(), ViewGuid = view.ID.ToString("B").ToUpperInvariant() }
                : (System.Web.UI.WebControls.WebParts.WebPart)new WebPartPages.ListFormWebPart { Title = list.Title, ListId = list.ID, ListName = list.ID.ToString("B").ToUpperInvariant(), PageType = form.Type }, "Main", 0);
            return page;
        }
    }
}
