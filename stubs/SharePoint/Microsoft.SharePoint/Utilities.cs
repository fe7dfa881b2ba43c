// Stand-in for Microsoft.SharePoint.Utilities (SPUtility); its members come with their callers.
namespace Microsoft.SharePoint.Utilities
{
    public static partial class SPUtility
    {
    }
}
