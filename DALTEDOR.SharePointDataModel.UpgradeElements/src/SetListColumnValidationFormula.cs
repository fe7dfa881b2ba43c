/*
 * Sets a validation formula and message on a column of one list, and restores the values captured
 * during Apply on rollback. The list is found by the definition's URL under the web, and the
 * column by its static name. Both methods repeat the same lookup and throw through CheckHelper
 * when the column is missing.
 */
using Microsoft.SharePoint;
using DALTEDOR.Core;
using DALTEDOR.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	public class SetListColumnValidationFormula : IUpgardeElement {
		public ListDefinition ListDefinition { get; set; }

		public string ValidationFormula { get; set; }

		public string ValidationMessage { get; set; }

		public bool Indexed { get; set; }

		public ColumnDefinition ColumnDefinition { get; set; }

		public SetListColumnValidationFormula() {
		}

		public SetListColumnValidationFormula(ListDefinition list, ColumnDefinition column) {
			this.ListDefinition = list;
			this.ColumnDefinition = column;
		}

		public void Apply(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context) {
			// The definition's list URL is relative to the web and is joined to the web's
			// server-relative URL.
			SPField column = web.GetList(web.ServerRelativeUrl.MakeUrl(this.ListDefinition.Url))
				.Fields.TryGetFieldByStaticName(this.ColumnDefinition.InternalName);
			// Fails with a message naming the column's display name and the list title when the
			// static-name lookup finds nothing.
			CheckHelper.CheckNull(column, "Не найден столбец: " + this.ColumnDefinition.DisplayName + " в списке: " + this.ListDefinition.Title);
			// The old values are saved before they change. Add throws if these keys already exist,
			// so this instance needs a context of its own.
			context.Add("oldvf", column.ValidationFormula);
			context.Add("oldvm", column.ValidationMessage);
			column.ValidationFormula = this.ValidationFormula;
			column.ValidationMessage = this.ValidationMessage;
			column.Update();
		}

		public void Rollback(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context) {
			SPField column = web.GetList(web.ServerRelativeUrl.MakeUrl(this.ListDefinition.Url))
				.Fields.TryGetFieldByStaticName(this.ColumnDefinition.InternalName);
			CheckHelper.CheckNull(column, "Не найден столбец: " + this.ColumnDefinition.DisplayName + " в списке: " + this.ListDefinition.Title);
			// Expects the keys written by Apply. A null old value is restored as null, and any
			// other value is restored through ToString.
			column.ValidationFormula = context["oldvf"] != null ? context["oldvf"].ToString() : null;
			column.ValidationMessage = context["oldvm"] != null ? context["oldvm"].ToString() : null;
			column.Update();
		}
	}
}
