// Stand-in for Microsoft.SharePoint.WebControls: the bases of field controls and _layouts pages,
// on the real System.Web.
using System.Web.UI;

namespace Microsoft.SharePoint.WebControls
{
    public abstract partial class BaseFieldControl : Control, INamingContainer
    {
    }

    public partial class LayoutsPageBase : Page
    {
    }
}
