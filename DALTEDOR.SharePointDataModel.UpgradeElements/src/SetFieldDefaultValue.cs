/*
 * Sets the default value of one field on a list found by internal name. The previous default is
 * saved in the shared context so that Rollback can write it back. Both methods look up the list
 * and the field again, so both must still be findable at rollback time.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	public class SetFieldDefaultValue : IUpgardeElement {
		const string OldDefaultValue = "OldDefaultValue";
		public string ListInternalName { get; set; }
		public string InternalName { get; set; }
		public string DefaultValue { get; set; }
		public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context) {
			var list = ListServiceInst.GetByInternalName(web, ListInternalName);
			var field = ListFieldServiceInst.GetField(list, InternalName);
			// Add throws if the key is already present, so each instance of this element needs its
			// own context.
			context.Add(new KeyValuePair<string, object>(OldDefaultValue, field.DefaultValue));
			field.DefaultValue = DefaultValue;
			field.Update();
		}

		public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context) {
			var list = ListServiceInst.GetByInternalName(web, ListInternalName);
			var field = ListFieldServiceInst.GetField(list, InternalName);
			// A previous default of null is restored as null. Any other value is written back
			// through ToString.
			field.DefaultValue = context[OldDefaultValue] != null ? context[OldDefaultValue].ToString() : null;
			field.Update();
		}

		/// <summary>
		/// Each access creates new service objects.
		/// </summary>
		private ListService ListServiceInst { get { return new ListService(); } }
		private ListFieldService ListFieldServiceInst { get { return new ListFieldService(); } }
	}
}
