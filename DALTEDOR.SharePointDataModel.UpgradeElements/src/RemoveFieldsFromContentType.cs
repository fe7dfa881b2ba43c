/*
 * Removes one field, identified by its display name, from a named content type in the given web.
 * The service call deletes it only if it is present. Rollback does not put the field back.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class RemoveFieldsFromContentType : IUpgardeElement
    {
        private ContentTypeService contentTypeService = new ContentTypeService();

        public string ContentTypeName { get; set; }

        /// <summary>
        /// Display name, not internal name, selects the field to remove.
        /// </summary>
        public string FieldDisplayName { get; set; }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            contentTypeService.DeleteFieldIfExists(web, ContentTypeName, FieldDisplayName);
        }

        /// <summary>
        /// Nothing is restored after a removal.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            
        }
    }
}
