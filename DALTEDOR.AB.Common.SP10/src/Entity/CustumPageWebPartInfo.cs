/*
 * Pairs a page URL with a string-to-string dictionary, created empty so callers can add entries
 * without a null check.
 */
using System.Collections.Generic;

namespace DALTEDOR.AB.Common.SP10.Entity
{
    public class CustumPageWebPartInfo
    {
        public CustumPageWebPartInfo()
        {
            WebPartTitleUrlDict = new Dictionary<string, string>();
        }
        public string PageUrl { get; set; }
        public Dictionary<string, string> WebPartTitleUrlDict { get; set; }
    }
}
