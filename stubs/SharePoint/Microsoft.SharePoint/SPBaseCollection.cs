// Stand-in for Microsoft.SharePoint.SPBaseCollection, the base of the object model's collections; the folder
// collection is one (DALTEDOR.DocumentStore.BL enumerates SubFolders through it).
using System.Collections;

namespace Microsoft.SharePoint
{
    public abstract class SPBaseCollection : IEnumerable
    {
        /// <summary>Enumerates through the collection's own IEnumerable (each collection declares it again).</summary>
        public IEnumerator GetEnumerator() => ((IEnumerable)this).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => throw new System.NotSupportedException();
    }

    public partial class SPFolderCollection : SPBaseCollection
    {
    }
}
