// Stand-in for Microsoft.SharePoint.SPSecurity: the stand-in checks no permissions, so code runs
// the same with or without elevation.
namespace Microsoft.SharePoint
{
    public static partial class SPSecurity
    {
        public delegate void CodeToRunElevated();

        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode)
        {
            secureCode();
        }
    }
}
