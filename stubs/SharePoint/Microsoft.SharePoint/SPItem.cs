// Stand-in for Microsoft.SharePoint.SPItem: the base of a list item, whose field values are read by name.
namespace Microsoft.SharePoint
{
    public abstract class SPItem : SPSecurableObject
    {
        public abstract object this[string fieldName] { get; set; }
    }
}
