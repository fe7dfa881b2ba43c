// Stand-in for Microsoft.SharePoint.WebControls: the bases of field controls and _layouts pages,
// on the real System.Web.
using System.Web.UI;

namespace Microsoft.SharePoint.WebControls
{
    public abstract class BaseFieldControl : Control, INamingContainer
    {
    }

    public class LayoutsPageBase : Page
    {
    }
}
