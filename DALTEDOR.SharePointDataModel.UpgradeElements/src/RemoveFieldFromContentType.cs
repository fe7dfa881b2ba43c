/*
 * Removes one column, given by its display name, from a content type on the given web. Rollback
 * does nothing, so the column is not restored.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Удаляет колонку из типа контента
    /// </summary>
    public class RemoveFieldFromContentType : IUpgardeElement
    {
        private ContentTypeService contentTypeService = new ContentTypeService();

        /// <summary>
        /// Имя типа контента
        /// </summary>
        public String ContentTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Отображаемое имя удаляемой переменной
        /// </summary>
        public String FieldDisplayName
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // Only the current web's content type is changed.
            contentTypeService.DeleteFieldIfExists(web, ContentTypeName, FieldDisplayName);
        }

        /// <summary>
        /// The removed column is not added back.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
        }
    }
}
