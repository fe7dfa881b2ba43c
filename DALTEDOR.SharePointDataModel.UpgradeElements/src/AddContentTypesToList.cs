/*
 * Attaches the named content types to a list and detaches them on rollback. Both directions first
 * resolve the list by its internal name through ListService, then pass the whole name array to one
 * ContentTypeService call.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Добавляет тип контента в список
    /// </summary>
    public class AddContentTypesToList : IUpgardeElement
    {
        /// <summary>
        /// Внутреннее имя списка
        /// </summary>
        public String ListInternalName
        {
            get;
            set;
        }

        /// <summary>
        /// Типы контента
        /// </summary>
        public String[] ContentTypeNames
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // Apply and Rollback resolve the list the same way, so rollback acts on the same list
            // as long as ListInternalName is unchanged.
            SPList list = ListServiceInst.GetByInternalName(web, ListInternalName);
            ContentTypeServiceInst.AddContentTypesToList(web, list, ContentTypeNames);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            SPList list = ListServiceInst.GetByInternalName(web, ListInternalName);
            // Rollback deletes every configured name from the list, including any type that was
            // already on the list before Apply ran.
            ContentTypeServiceInst.DeleteContentTypes(web, list, ContentTypeNames);
        }

        /// <summary>
        /// A fresh service is created on every access.
        /// </summary>
        private ContentTypeService ContentTypeServiceInst
        {
            get
            {
                return new ContentTypeService();
            }
        }

        private ListService ListServiceInst
        {
            get
            {
                return new ListService();
            }
        }
    }
}
