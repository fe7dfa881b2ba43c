/*
 * Detaches the named content types from a list and reattaches them on rollback. It mirrors
 * AddContentTypesToList with the two service calls swapped, and in both directions it resolves the
 * list by internal name first.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Удаляет тип- контента из списка
    /// </summary>
    public class DeleteContentTypesFromList : IUpgardeElement
    {
        /// <summary>
        /// Внутренее имя списка
        /// </summary>
        public String ListInternalName
        {
            get;
            set;
        }

        /// <summary>
        /// Имена типов контента
        /// </summary>
        public String[] ContentTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// All names in the ContentTypeName array are removed in one service call.
        /// </summary>
        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            SPList list = ListServiceInst.GetByInternalName(web, ListInternalName);
            ContentTypeServiceInst.DeleteContentTypes(web, list, ContentTypeName);
        }

        /// <summary>
        /// Rollback adds back every configured name, whether or not Apply actually removed it.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            SPList list = ListServiceInst.GetByInternalName(web, ListInternalName);
            ContentTypeServiceInst.AddContentTypesToList(web, list, ContentTypeName);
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
