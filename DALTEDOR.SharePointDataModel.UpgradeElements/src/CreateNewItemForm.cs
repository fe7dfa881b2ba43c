/*
 * Creates a list form page from the ListForm template. It uses the list URL, form name, page type
 * and default-form flag configured on the element. Rollback does nothing, so the created form
 * stays.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Создать (по шаблону ListForm) форму добавления
    /// </summary>
    public class CreateNewItemForm : IUpgardeElement
    {
        private ListFormService listFormService = new ListFormService();

        /// <summary>
        /// The page type starts as the new-item form; setting PageType switches the element to
        /// another form kind.
        /// </summary>
        public CreateNewItemForm()
        {
            PageType = PAGETYPE.PAGE_NEWFORM;
        }

        public String ListRelativeUrl
        {
            get;
            set;
        }

        public String FormName
        {
            get;
            set;
        }

        public Boolean IsDefaultForm
        {
            get;
            set;
        }

        public PAGETYPE PageType
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // All configuration goes to ListFormService in one call; IsDefaultForm is false unless
            // it is set.
            listFormService.CreateListForm(web, ListRelativeUrl, FormName, PageType, IsDefaultForm);
        }

        /// <summary>
        /// The form created by Apply is not removed here.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
        }
    }
}
