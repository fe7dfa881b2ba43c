/*
 * Points one content type of a list at a custom form page for one kind of form, and clears that
 * setting on rollback. Apply and Rollback both look up the list by internal name and pick the
 * content type. They then pass it to ListFormService together with PageType, and persist the
 * change with Update.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements.Forms
{
    /// <summary>
    /// Upgrade element used to change the forms url
    /// </summary>
    public class ChangeItemForm : IUpgardeElement
    {
        #region Properties
        /// <summary>
        /// Internal name of the list to change forms
        /// </summary>
        public string ListInternalName { get; set; }
        /// <summary>
        /// Content type name to update the forms
        /// </summary>
        public string ContentTypeName { get; set; }
        /// <summary>
        /// Form url
        /// </summary>
        public string FormUrl { get; set; }
        /// <summary>
        /// This is the kind of form to change. The constructor sets it to the display form, so it
        /// stays the display form unless it is configured otherwise.
        /// </summary>
        public PAGETYPE PageType { get; set; }
        #endregion

        #region Services
        ListFormService listFormService = new ListFormService();
        ListService listService = new ListService();
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Default constructor
        /// </summary>
        public ChangeItemForm()
        {
            this.PageType = PAGETYPE.PAGE_DISPLAYFORM;
        }
        #endregion

        #region Public
        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = listService.GetByInternalName(web, this.ListInternalName);

            // A null or empty ContentTypeName selects the list's first content type, at index 0;
            // otherwise the content type is looked up by name.
            var contentType = string.IsNullOrEmpty(this.ContentTypeName) ? list.ContentTypes[0] : list.ContentTypes[ContentTypeName];

            listFormService.SetListContentTypeForm(contentType, this.PageType, this.FormUrl);

            // Without Update, the form change made on the content type is not saved.
            contentType.Update();
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var list = listService.GetByInternalName(web, this.ListInternalName);

            var contentType = string.IsNullOrEmpty(this.ContentTypeName) ? list.ContentTypes[0] : list.ContentTypes[ContentTypeName];

            // Rollback sets an empty url for the same PageType rather than restoring an earlier
            // value.
            listFormService.SetListContentTypeForm(contentType, this.PageType, "");

            contentType.Update();
        }
        #endregion
        
    }
}
