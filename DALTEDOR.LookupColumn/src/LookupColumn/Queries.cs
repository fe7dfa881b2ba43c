/*
 * Finds every item in a list, including items inside folders, whose given lookup field points at a
 * specific item id.
 */
using System;
using System.Security;
using Microsoft.SharePoint;

namespace DALTEDOR.LookupColumn
{
    public class Queries
    {
        public static SPListItemCollection GetLookupItemsRecursiveAll(SPList list, string fieldName, int itemId)
        {
            var query = new SPQuery();
            query.ViewAttributes = "Scope='RecursiveAll'";
            // The field name is XML-escaped so a quote in it cannot break the FieldRef attribute.
            query.Query = string.Format("<Where>" +
                "<Eq><FieldRef Name='{0}' Type='Integer' LookupId='True'></FieldRef><Value Type='Integer'>{1}</Value></Eq>" +
                "</Where>", SecurityElement.Escape(fieldName), itemId);
            return list.GetItems(query);
        }
    }
}
