/*
 * Converts a list item's field value to and from plain strings.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.XMLLoading.BL
{
    interface IFieldManager
    {
        void Set(SPListItem item, string value);
        string Get(SPListItem item);
    }
}
