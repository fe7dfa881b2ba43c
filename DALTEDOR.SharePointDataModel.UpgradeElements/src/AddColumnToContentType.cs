/*
 * Adds existing site columns, found by display name, to a named content type and removes them
 * again on rollback. Apply looks the columns up on the site's root web or on the given web,
 * depending on isRootWebField, then attaches them all in one call. Rollback removes each
 * configured name separately through DeleteFieldIfExists. It does this on the root web when
 * isRootWebField is set, and otherwise on the given web.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Добавляет колонки в тип контента
    /// </summary>
    public class AddColumnToContentType : IUpgardeElement
    {
        /// <summary>
        /// Имя типа контента
        /// </summary>
        public String ContentTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Список отображаемых имен колонок
        /// </summary>
        public String[] FieldsDisplayNames
        {
            get;
            set;
        }


        /// <summary>
        /// изменения для шаблонной колекции
        /// </summary>
        public Boolean isRootWebField
        {
            get;
            set;
        }

        /// <summary>
        /// With the default of false, both lookup and removal use the web passed in, unless the
        /// element is configured otherwise.
        /// </summary>
        public AddColumnToContentType()
        {
            isRootWebField = false;
        }

        /// <summary>
        /// The columns are gathered into a list first, so that the content type service gets them
        /// in a single AddFieldToContentType call on the given web.
        /// </summary>
        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            List<SPField> fields = new List<SPField>();

            //добавляем поля
            if (isRootWebField)
            {
                // Root-web mode only changes where the columns are looked up; the content type
                // that receives them is still resolved against the given web.
                SPWeb rootweb = web.Site.RootWeb;
                {
                    fields.AddRange(this.SiteColumnServiceInst.GetSiteColumnsByNames(rootweb, FieldsDisplayNames));
                }
            }
            else
            {
                fields.AddRange(this.SiteColumnServiceInst.GetSiteColumnsByNames(web, FieldsDisplayNames));
            }

            ContentTypeServiceInst.AddFieldToContentType(web, ContentTypeName, fields.ToArray());
        }

        /// <summary>
        /// Each name is removed on its own, so a column that is already absent is skipped rather
        /// than ending the loop.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            foreach (var fieldName in this.FieldsDisplayNames)
            {
                if (this.isRootWebField)
                {
                    // In root-web mode the removal targets the content type as resolved on the
                    // root web, not on the given web.
                    SPWeb rootWeb = web.Site.RootWeb;
                    {
                        ContentTypeServiceInst.DeleteFieldIfExists(rootWeb, ContentTypeName, fieldName);
                    }
                }
                else
                {
                    ContentTypeServiceInst.DeleteFieldIfExists(web, ContentTypeName, fieldName);
                }
            }
        }

        /// <summary>
        /// сервис для содержимого тпов контета
        /// </summary>
        private ContentTypeService ContentTypeServiceInst
        {
            // Each access creates a new service instance, so no state carries over between calls.
            get
            {
                return new ContentTypeService();
            }
        }

        private SiteColumnService SiteColumnServiceInst
        {
            get
            {
                return new SiteColumnService();
            }
        }
    }
}
