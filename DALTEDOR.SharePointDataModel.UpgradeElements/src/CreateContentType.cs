/*
 * Creates a content type on the given web and deletes it on rollback. When ParentContentTypeName
 * is set, the new type derives from that parent, and ContentTypeId is not used. Otherwise the
 * explicit ContentTypeId defines where the new type sits in the hierarchy. Rollback looks the type
 * up by name in the web's own content types.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Создает новый тип контента лиобо для всего веб-приложения или для конкретного веб-сайта
    /// </summary>
    public class CreateContentType: IUpgardeElement
    {
        /// <summary>
        /// Имя нового типа контента
        /// </summary>
        public String ContentTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Родительский тип контента
        /// </summary>
        public String ParentContentTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Id нового типа контента
        /// </summary>
        public SPContentTypeId ContentTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// Группа
        /// </summary>
        public String Group
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // A null or empty parent name selects the branch that uses ContentTypeId.
            if (!String.IsNullOrEmpty(this.ParentContentTypeName))
            {
                // AvailableContentTypes also holds types inherited from parent webs, so the parent
                // may be defined higher up in the site.
                var parentContentType = web.AvailableContentTypes[ParentContentTypeName];
                this.ContentTypeServiceInst.CreateContentType(web, ContentTypeName, parentContentType, Group);
            }
            else
            {
                // In this branch the caller must set ContentTypeId, because it is the only input
                // that places the new type.
                this.ContentTypeServiceInst.CreateContentType(web, this.ContentTypeId, ContentTypeName, Group);
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // Rollback uses web.ContentTypes, not AvailableContentTypes, so it only finds a type
            // created on this web.
            web.AllowUnsafeUpdates = true;
            try
            {
                web.ContentTypes[ContentTypeName].Delete();
            }
            finally
            {
                web.AllowUnsafeUpdates = false;
            }
        }

        private ContentTypeService ContentTypeServiceInst
        {
            get
            {
                return new ContentTypeService();
            }
        }
    }
}
