/*
 * Sets the template name used by one form mode (display, edit or new) of a content type. The
 * FormMode switch picks which service method receives the name. Rollback reuses Apply with the
 * name set to ListForm.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePoint.Interoperation;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Изменяет шаблон формы у типа контента
    /// </summary>
    public class ChangeContentTypeFormTemplateName : IUpgardeElement
    {
        /// <summary>
        /// One service instance is created per element and shared by Apply and Rollback.
        /// </summary>
        private ContentTypeService contentTypeService = new ContentTypeService();

        public String ContentTypeName
        {
            get;
            set;
        }

        public SPControlMode FormMode
        {
            get;
            set;
        }

        public String FormTemplateName
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // Only the Display, Edit and New modes are mapped to a service call.
            switch (FormMode)
            {
                case SPControlMode.Display:
                    contentTypeService.ChangeDisplayFormTemplateName(web, ContentTypeName, FormTemplateName);
                    break;
                case SPControlMode.Edit:
                    contentTypeService.ChangeEditFormTemplateName(web, ContentTypeName, FormTemplateName);
                    break;
                case SPControlMode.New:
                    contentTypeService.ChangeNewFormTemplateName(web, ContentTypeName, FormTemplateName);
                    break;
                // Any other FormMode value does nothing and raises no error.
                default:
                    break;
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // This overwrites the configured FormTemplateName on the instance, so any later Apply
            // on the same object also writes ListForm.
            FormTemplateName = "ListForm";
            Apply(model, web, context);
        }
    }
}
