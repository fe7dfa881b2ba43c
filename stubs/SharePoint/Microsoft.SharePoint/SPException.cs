// Stand-in for Microsoft.SharePoint.SPException.
using System;

namespace Microsoft.SharePoint
{
    public class SPException : Exception
    {
        public SPException(string message)
            : base(message)
        {
        }
    }
}
