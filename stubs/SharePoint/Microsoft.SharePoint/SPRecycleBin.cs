// Stand-in for Microsoft.SharePoint.SPRecycleBinItemCollection (SPWeb.RecycleBin, SPSite.RecycleBin): the
// stand-in deletes lists, items and files at once, so nothing waits in a recycle bin to be emptied.
using System.Collections;

namespace Microsoft.SharePoint
{
    public class SPRecycleBinItemCollection : IEnumerable
    {
        private readonly ArrayList items = new ArrayList();

        public int Count => items.Count;

        public void DeleteAll() => items.Clear();

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class SPWeb
    {
        public SPRecycleBinItemCollection RecycleBin => new SPRecycleBinItemCollection();
    }

    public partial class SPSite
    {
        public SPRecycleBinItemCollection RecycleBin => new SPRecycleBinItemCollection();
    }
}
