/*
 * Describes a content type setup and turns it into a series of upgrade elements, queued on a
 * DataModel module's upgrade with an empty version string. It does not change SharePoint directly.
 * Configure queues the steps in this order: content type creation, site fields and their
 * attachment to the type, form template names for all three modes, an optional child-list display
 * form with a related list view, a display form URL change, and finally adding the type to List.
 * AddListToDispForm may set DisplayFormUrl, so it must run before ChangeDisplayFormUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.Core;
using DALTEDOR.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	public class ContentTypeConfigurator {
		public SPContentTypeId ContentTypeId { get; set; }
		public string ContentTypeName { get; set; }
		public ColumnDefinition[] Fields { get; set; }
		public ListDefinition List { get; set; }
		public ListDefinition ChildList { get; set; }
		public ColumnDefinition ChildListColumnToConnection { get; set; }
		public string ListFormName { get; set; }
		public string DisplayFormUrl { get; set; }
		public string SiteColumnsGroupName { get; set; }

		public ContentTypeConfigurator() {
			// The child-list join column defaults to the ID column definition.
			this.ChildListColumnToConnection = DALTEDOR.SharePointDataModel.SPColumns.ID;
		}

		/// <summary>
		/// The order matters. Fields are ensured before they are attached to the type, and
		/// ChangeDisplayFormUrl reads the DisplayFormUrl that AddListToDispForm may have just
		/// computed.
		/// </summary>
		public void Configure(DataModel model, string moduleName) {
			CreateContentType(model, moduleName);
			AddColumns(model, moduleName);

			SetListFormName(model, moduleName);
			AddListToDispForm(model, moduleName);
			ChangeDisplayFormUrl(model, moduleName);
			AddContentTypeToList(model, moduleName);
		}

		private void CreateContentType(DataModel model, string moduleName) {
			model.Module(moduleName).Upgrade(string.Empty).Do(
				new CreateContentType() {
					ContentTypeName = this.ContentTypeName,
					ContentTypeId = this.ContentTypeId,
					Group = this.SiteColumnsGroupName
				});
		}

		private void AddListToDispForm(DataModel model, string moduleName) {
			// Without a child list nothing is queued, and DisplayFormUrl keeps whatever value was
			// configured.
			if (this.ChildList != null) {
				// For a child list named Tasks, this creates a display form page named TasksForm
				// on List's URL. The related view then joins the parent ID to the child's
				// connection column.
				var upgrade = model.Module(moduleName).Upgrade(string.Empty).Do(
					new CreateNewItemForm() {
						FormName = ChildList.InternalName + "Form",
						ListRelativeUrl = List.Url,
						PageType = PAGETYPE.PAGE_DISPLAYFORM
					});

				upgrade.Do(
					new AddRelatedListToDisplayView() {
						ParentListInternalName = List.InternalName,
						ParentFieldInternalName = "ID",
						ListViewTitle = "Все задачи",
						ChildListInternalName = ChildList.InternalName,
						ChildFieldInternalName = this.ChildListColumnToConnection.InternalName,
						DisplayViewPage = ChildList.InternalName + "Form.aspx"
					});

				// Replaces any configured DisplayFormUrl with the new form page under the list
				// URL, for example List.Url plus TasksForm.aspx.
				this.DisplayFormUrl = List.Url.MakeUrl(ChildList.InternalName + "Form.aspx");
			}
		}

		private void AddColumns(DataModel model, string moduleName) {
			// When Fields is null or empty, neither the site field checks nor the content type
			// column step is queued.
			if (this.Fields != null && this.Fields.Length > 0) {
				EnsureFields(model, moduleName, this.Fields);

				var sortedFields = new List<ColumnDefinition>(this.Fields);
				// The columns are sorted by display name, but FieldsDisplayNames receives internal
				// names, listed in display-name order.
				sortedFields.Sort((e1, e2) => e1.DisplayName.CompareTo(e2.DisplayName));
				model.Module(moduleName).Upgrade(string.Empty).Do(
					new AddColumnToContentType() {
						ContentTypeName = this.ContentTypeName,
						FieldsDisplayNames = sortedFields.Select(e => e.InternalName).ToArray()
					});
			}
		}

		private void ChangeDisplayFormUrl(DataModel model, string moduleName) {
			// Skipped when no URL was configured and no child list supplied one.
			if (!string.IsNullOrEmpty(this.DisplayFormUrl))
				model.Module(moduleName).Upgrade(string.Empty).Do(
					new ChangeContentTypeFormUrl() {
						ContentTypeName = this.ContentTypeName,
						FormMode = Microsoft.SharePoint.WebControls.SPControlMode.Display,
						FormUrl = this.DisplayFormUrl
					});
		}
		private void AddContentTypeToList(DataModel model, string moduleName) {
			// List must be set, because its internal name is read unconditionally here and in
			// AddListToDispForm.
			model.Module(moduleName).Upgrade(string.Empty).Do(
				new AddContentTypesToList() {
					ListInternalName = this.List.InternalName,
					ContentTypeNames = new string[] { this.ContentTypeName }
				});
		}
		private void SetListFormName(DataModel model, string moduleName) {
			var up = model.Module(moduleName).Upgrade(string.Empty);
			// The same ListFormName is used as the template for the display, edit and new forms,
			// with one element per mode.
			var modes = new SPControlMode[] {
				Microsoft.SharePoint.WebControls.SPControlMode.Display,
				Microsoft.SharePoint.WebControls.SPControlMode.Edit,
				Microsoft.SharePoint.WebControls.SPControlMode.New
			};

			foreach (var mode in modes)
				up.Do(new ChangeContentTypeFormTemplateName() {
					ContentTypeName = this.ContentTypeName,
					FormMode = mode,
					FormTemplateName = ListFormName
				});
		}
		private void EnsureFields(DataModel model, string moduleName, ColumnDefinition[] fields) {
			var up = model.Module(moduleName).Upgrade(string.Empty);
			// Queues one EnsureSiteField per column, each tagged with the site columns group.
			foreach (var field in fields)
				up.Do(new EnsureSiteField(field) {
					GroupDescription = this.SiteColumnsGroupName
				});
		}
	}
}
