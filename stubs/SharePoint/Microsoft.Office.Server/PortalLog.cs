// Stand-in for Microsoft.Office.Server.Diagnostics.PortalLog: writes to the standard error stream,
// where SharePoint writes to its trace log.
using System;

namespace Microsoft.Office.Server.Diagnostics
{
    public static class PortalLog
    {
        public static void LogString(string strFormat, params object[] args)
        {
            Console.Error.WriteLine(args.Length == 0 ? strFormat : string.Format(strFormat, args));
        }
    }
}
