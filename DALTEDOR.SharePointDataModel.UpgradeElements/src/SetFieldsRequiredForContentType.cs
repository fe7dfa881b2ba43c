/*
 * Sets the Required flag on chosen field links of one content type of the web, and can restore the
 * old flags. Apply saves each matched link's previous flag in the context under "fldName_" plus
 * the field's internal name. Rollback walks the same links and restores only those that have a
 * saved entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetFieldsRequiredForContentType : IUpgardeElement
    {
        private const string fieldPrefixKey = "fldName_";

        public SPContentTypeId ContentTypeId { get; set; }

        public string[] FieldInternalNames { get; set; }

        public bool IsRequired { get; set; }

        public void Apply(DataModel model, Microsoft.SharePoint.SPWeb web, IDictionary<string, object> context)
        {
            var contentType = web.ContentTypes[this.ContentTypeId];
            // Each link is resolved to its field through contentType.Fields by Id, so its internal
            // name can be compared with FieldInternalNames using case-sensitive string equality.
            foreach (SPFieldLink fieldLink in contentType.FieldLinks) 
            {
                var field = contentType.Fields[fieldLink.Id];
                if (this.FieldInternalNames.Contains(field.InternalName))
                {
                    // IDictionary.Add throws on a duplicate key, so each field's old flag can be
                    // saved only once per context.
                    context.Add(fieldPrefixKey + field.InternalName, fieldLink.Required);
                    fieldLink.Required = IsRequired;
                    // Update(true) also pushes the change to content types that inherit from this
                    // one. It runs once for each matched link.
                    contentType.Update(true);
                }

            }
        }

        public void Rollback(DataModel model, Microsoft.SharePoint.SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            var contentType = web.ContentTypes[this.ContentTypeId];
            foreach (SPFieldLink fieldLink in contentType.FieldLinks) 
            {
                var field = contentType.Fields[fieldLink.Id];
                var key = fieldPrefixKey + field.InternalName;
                if (context.ContainsKey(key))
                {
                    fieldLink.Required = (bool)context[key];
                    contentType.Update(true);
                }
            }
        }
    }
}
