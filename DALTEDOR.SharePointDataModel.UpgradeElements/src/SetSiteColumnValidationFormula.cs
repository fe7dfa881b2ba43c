/*
 * Site column counterpart of the list version. It sets a validation formula and message on a site
 * column through the base class's site column service, keyed by the ColumnDefinition's internal
 * name.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	public class SetSiteColumnValidationFormula : SiteFieldUpgradeElement {

		public string ValidationFormula { get; set; }

		public string ValidationMessage { get; set; }

		public bool Indexed { get; set; }

		public override void ApplyFieldSettings(DataModel model, SPWeb web, IDictionary<string, object> context) {
			this.siteColumnServiceInst
				.SetFieldValidationFormula(web, this.ColumnDefinition.InternalName, this.ValidationFormula, this.ValidationMessage);
		}

		public override void RollbackFieldSettings(DataModel model, SPWeb web, IDictionary<string, object> context) {
			// Rollback writes empty strings to both settings rather than any values the column had
			// before Apply.
			this.siteColumnServiceInst
				.SetFieldValidationFormula(web, this.ColumnDefinition.InternalName, string.Empty, string.Empty);
		}
	}
}
