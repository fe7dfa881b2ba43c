/*
 * Removes a web part, matched by title, from one form page of a list. Apply finds the list by
 * internal name and reads the form URL for PageType from the list's form collection. It then
 * passes that URL to the web part service. Rollback does nothing.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Удалить вебпарт с формы списка
    /// </summary>
    public class RemoveWebPartFromListForm : IUpgardeElement
    {
        /// <summary>
        /// Both services are created once per element.
        /// </summary>
        private ListService listService = new ListService();

        private WebPartService webPartService = new WebPartService();

        /// <summary>
        /// Внутреннее имя списка
        /// </summary>
        public String ListInternalName
        {
            set;
            get;
        }

        /// <summary>
        /// Тип страницы, где необходимо удалить вебпарт
        /// </summary>
        public PAGETYPE PageType
        {
            set;
            get;
        }

        public String WebPartTitle
        {
            set;
            get;
        }


        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            SPList list = listService.GetByInternalName(web, ListInternalName);
            // The form collection is indexed by page type, so a display-form PageType resolves to
            // the URL of the list's display form.
            String formUrl = list.Forms[this.PageType].Url;
            this.webPartService.RemoveWebPart(web, formUrl, WebPartTitle);
        }

        /// <summary>
        /// The removed web part is not restored.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
        }
    }
}
