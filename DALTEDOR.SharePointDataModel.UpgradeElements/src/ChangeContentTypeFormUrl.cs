/*
 * Changes one form URL of a named content type through ContentTypeService. FormMode selects
 * whether the display, edit or new form is changed. Rollback reuses Apply with an empty URL.
 */
using System.Collections.Generic;

using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	public class ChangeContentTypeFormUrl : IUpgardeElement {

		private ContentTypeService contentTypeService = new ContentTypeService();
		public string ContentTypeName { get; set; }
		public SPControlMode FormMode { get; set; }
		public string FormUrl { get; set; }

		public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context) {
			// Any mode other than Display, Edit or New matches no case and changes nothing.
			switch (FormMode) {
				case SPControlMode.Display:
					this.contentTypeService.ChangeContentTypeDisplayFormUrl(web, ContentTypeName, FormUrl);
					break;
				case SPControlMode.Edit:
					this.contentTypeService.ChangeContentTypeEditFormUrl(web, this.ContentTypeName, FormUrl);
					break;
				case SPControlMode.New:
					this.contentTypeService.ChangeContentTypeNewFormUrl(web, ContentTypeName, FormUrl);
					break;
			}

		}
		public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context) {
			// Overwrites the FormUrl property itself, so it stays empty for any later Apply on
			// this instance. Apply then runs again for the same mode.
			FormUrl = string.Empty;
			this.Apply(model, web, context);
		}
	}
}
