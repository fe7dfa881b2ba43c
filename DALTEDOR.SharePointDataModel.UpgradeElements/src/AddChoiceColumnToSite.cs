/*
 * Creates a choice site column on a web, either from its own properties or from a
 * ChoiceColumnDefinition, and deletes that column by internal name on rollback. Apply records in
 * the instance field skipped whether it left out creation because the column already existed.
 * Rollback must therefore run on the same instance after Apply, so that a column that existed
 * before is left alone.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	public class AddChoiceColumnToSite : IUpgardeElement {
		public string InternalName { get; set; }
		public string DisplayName { get; set; }
		public string GroupDescription { get; set; }
		public string[] ChoiceList { get; set; }
		public bool IsMultiChoice { get; set; }
		public bool IsRequired { get; set; }
		public string DefaultValue { get; set; }
		public bool SkipIfExists { get; set; }
		/// <summary>
		/// Each access returns a new service object, and no instance is kept between calls.
		/// </summary>
		private SiteColumnService SiteColumnServiceInst { get { return new SiteColumnService(); } }
		/// <summary>
		/// Apply sets this and Rollback reads it. It is false on a fresh instance, so calling
		/// Rollback without a prior Apply deletes the column.
		/// </summary>
		private bool skipped;
		public AddChoiceColumnToSite() { }
		/// <summary>
		/// Copies the definition's values. GroupDescription and SkipIfExists keep their defaults
		/// and must be set separately.
		/// </summary>
		public AddChoiceColumnToSite(ChoiceColumnDefinition columnDefinition)
			: this() {
			InternalName = columnDefinition.InternalName;
			DisplayName = columnDefinition.DisplayName;
			ChoiceList = columnDefinition.Choices;
			IsMultiChoice = columnDefinition.IsMultipleValue;
			IsRequired = columnDefinition.IsRequired;
			DefaultValue = columnDefinition.DefaultValue;
		}

		public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context) {
			// Creation is skipped only when SkipIfExists is true and a field with this static name
			// already exists. When SkipIfExists is false, creation is attempted regardless.
			skipped = SkipIfExists && web.Fields.ContainsFieldWithStaticName(InternalName);
			if (skipped)
				return;
			var field = SiteColumnServiceInst.CreateChoiceColumn(web, InternalName, DisplayName, GroupDescription,
																				IsRequired, ChoiceList, DefaultValue, IsMultiChoice);
		}

		public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context) {
			if (skipped)
				return;
			// Deletes by internal name; the following web.Update persists the change.
			web.Fields.Delete(InternalName);
			web.Update();
		}
	}
}
