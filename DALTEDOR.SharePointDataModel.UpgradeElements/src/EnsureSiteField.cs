/*
 * Ensures that a site column described by a ColumnDefinition exists on the web. When the column is
 * missing, it creates it through a type-specific upgrade element chosen by the definition's
 * runtime class. That element works in a private local dictionary, which Apply stores in the
 * shared context along with a marker key. Rollback acts only when the marker is present: it hands
 * the stored dictionary to a matching element and then clears the whole shared context. If the
 * field already exists, Apply only logs, and Rollback later does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Core;
using DALTEDOR.Logging;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	public class EnsureSiteField : IUpgardeElement {
		/// <summary>
		/// Context keys. The first marks that this element created the field; the second holds the
		/// local context of the delegated elements.
		/// </summary>
		private string fieldExistsKey = "fieldExists";
		private string addColumnToSiteContextKey = "addColumnToSiteContext";
		public ColumnDefinition ColumnInfo { get; set; }

		public string GroupDescription { get; set; }

		public EnsureSiteField() {
		}
		public EnsureSiteField(ColumnDefinition columnDefinition) {
			this.ColumnInfo = columnDefinition;
		}

		public string InternalName {
			get {
				return this.ColumnInfo.InternalName;
			}
		}

		public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context) {
			model.Logger.Info(string.Format("Проверка наличия поля {0} ({1}) на сайте", this.ColumnInfo.DisplayName, this.ColumnInfo.InternalName), "");
			// Looks the field up by static name. A non-null result means the field exists, and
			// nothing is created.
			var field = web.Fields.TryGetFieldByStaticName(this.ColumnInfo.InternalName);
			if (field == null) {
				bool isRequired = this.ColumnInfo.IsRequired;
				// Kept separate from the caller's context so that delegated keys sit apart from
				// the marker keys, and so that rollback hands each delegate back exactly what it
				// wrote.
				Dictionary<string, object> localContext = new Dictionary<string, object>();

				//Обрабатывать по типу колонки 
				if (ColumnInfo is CustomConfigureColumnDefinition) {
					var colInfo = ColumnInfo as CustomConfigureColumnDefinition;
					colInfo.CustomUpgradeElement.Apply(model, web, localContext);
				}
				else if (ColumnInfo is ChoiceColumnDefinition) {
					var colInfo = ColumnInfo as ChoiceColumnDefinition;
					// A choice column is first created as a plain column. A second element sharing
					// the same local context then sets its choices and default.
					new AddColumnToSite(this.ColumnInfo) {
						GroupDescription = this.GroupDescription,
						IsRequired = isRequired
					}.Apply(model, web, localContext);
					new SetChoiceList() {
						InternalName = this.ColumnInfo.InternalName,
						ChoiceList = colInfo.Choices,
						DefaultValue = this.ColumnInfo.DefaultValue,
					}.Apply(model, web, localContext);
				}
				else if (ColumnInfo is NumberColumnDefinition) {
					var colInfo = ColumnInfo as NumberColumnDefinition;
					// Decimal places come from the number definition. The other settings match the
					// plain column branch.
					new AddColumnToSite(this.ColumnInfo) {
						CountDecimalPlaces = colInfo.CountDecimalPlaces,
						GroupDescription = GroupDescription,
						IsRequired = isRequired
					}.Apply(model, web, localContext);
				}
				else if (ColumnInfo is DependLookupColumnDefinition) {
					var colInfo = ColumnInfo as DependLookupColumnDefinition;
					new AddDependedLookupFieldToSite(colInfo).Apply(model, web, localContext);
				}
				else if (ColumnInfo is LookupColumnDefinition) {
					var colInfo = ColumnInfo as LookupColumnDefinition;
					new AddLookupColumnToSite(colInfo){
						Required = isRequired
					}.Apply(model, web, localContext);
				}
				else if (this.ColumnInfo is CalculatedColumnDefinition) {
					var calcColInfo = this.ColumnInfo as CalculatedColumnDefinition;
					new AddCalculateColumnToSite(calcColInfo) {
						IsRequired = isRequired
					}.Apply(model, web, localContext);
				}
				else if (ColumnInfo is CustomConfigureColumnDefinition) {
					var colInfo = ColumnInfo as CustomConfigureColumnDefinition;
					colInfo.CustomUpgradeElement.Apply(model, web, localContext);
				}
				else if (this.ColumnInfo is NoteColumnDefinition) {
					var noteColInfo = this.ColumnInfo as NoteColumnDefinition;
					// Note columns pass RichText through to the plain column element.
					new AddColumnToSite(this.ColumnInfo) {
						GroupDescription = this.GroupDescription,
						IsRequired = isRequired,
						RichText = noteColInfo.RichText
					}.Apply(model, web, localContext);
				}
				else {
					// Any other type becomes a plain column. A Choice or MultiChoice field backed
					// by an enum property also gets its choices from that enum.
					new AddColumnToSite(this.ColumnInfo) {
						GroupDescription = this.GroupDescription,
						IsRequired = isRequired
					}.Apply(model, web, localContext);
					if (CanSetChoiceList(this.ColumnInfo)) {
						var setChoiceListUpgrade = GetSetChoiceListUpgrade();
						setChoiceListUpgrade.Apply(model, web, localContext);
					}
				}

				// The marker's value does not matter; Rollback only checks that the key is
				// present.
				context[fieldExistsKey] = new object();
				context[addColumnToSiteContextKey] = localContext;
			}
		}

		public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context) {
			// Without the marker, Apply either found the field already present or never ran, and
			// the context is left as it is.
			if (context.ContainsKey(fieldExistsKey)) {
				var localContext = (IDictionary<string, object>)context[addColumnToSiteContextKey];

				// Only custom, number, lookup and calculated definitions have their own rollback
				// here. Every other type falls through to the plain column rollback with the same
				// local context.
				if (ColumnInfo is CustomConfigureColumnDefinition) {
					var colInfo = ColumnInfo as CustomConfigureColumnDefinition;
					colInfo.CustomUpgradeElement.Rollback(model, web, localContext);
				}
				else if (ColumnInfo is NumberColumnDefinition) {
					var colInfo = ColumnInfo as NumberColumnDefinition;
					new AddColumnToSite((ColumnDefinition)this.ColumnInfo) {
						CountDecimalPlaces = colInfo.CountDecimalPlaces,
						GroupDescription = GroupDescription,
					}.Rollback(model, web, localContext);
				}
				else if (ColumnInfo is LookupColumnDefinition) {
					var colInfo = ColumnInfo as LookupColumnDefinition;
					// Rollback uses the three-argument constructor, passing the lookup list and
					// column taken from the definition.
					new AddLookupColumnToSite(colInfo, colInfo.LookupList, colInfo.LookupColumn).Rollback(model, web, localContext);
				}
				else if (this.ColumnInfo is CalculatedColumnDefinition) {
					var calcColInfo = this.ColumnInfo as CalculatedColumnDefinition;
					new AddCalculateColumnToSite(calcColInfo).Rollback(model, web, localContext);
				}
				else if (ColumnInfo is CustomConfigureColumnDefinition) {
					var cs = ColumnInfo as CustomConfigureColumnDefinition;
					cs.CustomUpgradeElement.Rollback(model, web, localContext);
				}
				else {
					new AddColumnToSite(this.ColumnInfo) {
						GroupDescription = GroupDescription
					}.Rollback(model, web, localContext);
				}

				// Removes every key in the shared context, not only the two that Apply wrote.
				context.Clear();
			}
		}

		private bool CanSetChoiceList(ColumnDefinition column) {
			// Returns true only for a Choice or MultiChoice field whose PropertyType is an enum or
			// a Nullable of an enum. For example, a MyEnum? property passes through its generic
			// argument.
			var typeMatch = this.ColumnInfo.FieldType == SPFieldType.Choice ||
				this.ColumnInfo.FieldType == SPFieldType.MultiChoice;
			var isEnum = ColumnInfo.PropertyType.IsEnum;
			// Nullable`1 is the CLR type name of Nullable<T>, and its single generic argument is
			// the wrapped type.
			var isNullableEnum = ColumnInfo.PropertyType.Name == "Nullable`1" && ColumnInfo.PropertyType.GetGenericArguments()[0].IsEnum;

			return typeMatch && (isEnum || isNullableEnum);
		}
		private SetChoiceList GetSetChoiceListUpgrade() {
			// Unwraps Nullable<T> to reach the enum type. This relies on CanSetChoiceList having
			// returned true.
			Type enumType = ColumnInfo.PropertyType.IsEnum ? ColumnInfo.PropertyType : ColumnInfo.PropertyType.GetGenericArguments()[0];
			var enumFields = System.Enum.GetValues(enumType).Cast<System.Enum>();
			var descriptions = enumFields.Select(e => e.GetDescription());
			var result = new SetChoiceList() {
				InternalName = ColumnInfo.InternalName
			};
			// Descriptions are used only if every enum value has one; otherwise all member names
			// are used, so the two sources are never mixed.
			if (descriptions.All(e => e != null)) {
				result.ChoiceList = descriptions.ToArray();
				// For enum {Low=0, High=1}, a non-nullable property gets the default from Low, the
				// first value Enum.GetValues returns, while a nullable property gets an empty
				// default.
				result.DefaultValue = Nullable.GetUnderlyingType(ColumnInfo.PropertyType) == null ? enumFields.First().GetDescription() : string.Empty;
			}
			else {
				var choiceList = System.Enum.GetNames(enumType);
				result.ChoiceList = System.Enum.GetNames(enumType);
				result.DefaultValue = Nullable.GetUnderlyingType(ColumnInfo.PropertyType) == null ? choiceList.First() : string.Empty;
			}

			return result;
		}
	}
}
