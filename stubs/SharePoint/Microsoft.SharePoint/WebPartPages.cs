// Stand-in for Microsoft.SharePoint.WebPartPages: the base of web part pages, on the real System.Web.
using System.Web.UI;

namespace Microsoft.SharePoint.WebPartPages
{
    public class WebPartPage : Page
    {
    }
}
