/*
 * List column upgrade element that adds a lookup-with-picker field to a list. It fills an XML
 * field schema template and passes the result to the list's AddFieldAsXml. It extends
 * AddColumnToList and overrides only how the field is added. It is marked Obsolete with the error
 * flag set, so any code that references it fails to compile, and the attribute names the type to
 * use instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements {
	[Obsolete("Use class DALTEDOR.SharePointDataModel.UpgradeElements.AddLookupColumnWithPicker, assembly: DALTEDOR.LookupElement",true)]
	public class AddLookupWithPickerColumnToList : AddColumnToList {
		/// <summary>
		/// Format slots: {0} field type, {1} display name, {2} required, {3} enforce unique, {4}
		/// web ID, {5} lookup list ID, {6} shown field, {7} delete behaviour, {8} both StaticName
		/// and Name, {9} optional Mult attribute, and {10} comma-joined searchable fields. Other
		/// picker settings, such as the maximum search results, are fixed in the text.
		/// </summary>
		private readonly string schema = @"<Field Type=""{0}"" DisplayName=""{1}"" Required=""{2}""
            EnforceUniqueValues=""{3}"" WebId=""{4}"" 
List=""{5}"" 
ShowField=""{6}"" UnlimitedLengthInDocumentLibrary=""TRUE"" 
RelationshipDeleteBehavior=""{7}"" 
StaticName=""{8}""
Name=""{8}"" {9}>
    <Customization>
      <ArrayOfProperty>
        <Property>
          <Name>SearchableFields</Name>
          <Value xmlns:q1=""http://www.w3.org/2001/XMLSchema"" p4:type=""q1:string"" xmlns:p4=""http://www.w3.org/2001/XMLSchema-instance"">{10}</Value>
        </Property>
        <Property>
          <Name>CustomDefaultValue</Name>
          <Value xmlns:q2=""http://www.w3.org/2001/XMLSchema"" p4:type=""q2:string"" xmlns:p4=""http://www.w3.org/2001/XMLSchema-instance"" />
        </Property>
        <Property>
          <Name>MaxSearchResults</Name>
          <Value xmlns:q3=""http://www.w3.org/2001/XMLSchema"" p4:type=""q3:string"" xmlns:p4=""http://www.w3.org/2001/XMLSchema-instance"">100</Value>
        </Property>
        <Property>
          <Name>EntityEditorRows</Name>
          <Value xmlns:q4=""http://www.w3.org/2001/XMLSchema"" p4:type=""q4:string"" xmlns:p4=""http://www.w3.org/2001/XMLSchema-instance"">1</Value>
        </Property>
        <Property>
          <Name>CustomVersion</Name>
          <Value xmlns:q5=""http://www.w3.org/2001/XMLSchema"" p4:type=""q5:string"" xmlns:p4=""http://www.w3.org/2001/XMLSchema-instance"">1.1.0.0</Value>
        </Property>
        <Property>
          <Name>CustomLookupList</Name>
        </Property>
      </ArrayOfProperty>
    </Customization>
  </Field>
";
		public bool IsMultipleValue { get; set; }
		public string LookupListInternalName { get; set; }
		public string LookupListFieldName { get; set; }
		public bool IsLookupListOnRootWeb { get; set; }
		public SPRelationshipDeleteBehavior RelationshipDeleteBehavior { get; set; }
		public string[] SearchableFields { get; set; }

		protected override void AddFieldToList(SPWeb web, SPList list) {
			// In this case both the lookup list and the WebId in the schema come from the root
			// web, while the field is still added to the list that was passed in.
			if (IsLookupListOnRootWeb)
				web = web.Site.RootWeb;

			var fieldSchema = GenerateSchema(web);
			list.Fields.AddFieldAsXml(fieldSchema);
		}

		private string GenerateSchema(SPWeb web) {
			// Finds the lookup list by internal name on the chosen web, and its ID fills the List
			// attribute.
			var lookupList = ListServiceInst.GetList(web, LookupListInternalName);
			// A multiple-value column selects the Multi type name and adds Mult='TRUE'.
			// SearchableFields {Title, Code} becomes "Title,Code". Because string.Join throws on a
			// null array, SearchableFields must be set.
			var schema = string.Format(this.schema, IsMultipleValue ? "LookupFieldWithPickerMultiRu" : "LookupFieldWithPickerRu",
				DisplayName, Required, EnforseUniqueValue,
				web.ID, lookupList.ID, LookupListFieldName, RelationshipDeleteBehavior, InternalName,
				IsMultipleValue ? "Mult='TRUE'" : string.Empty,
				string.Join(",", SearchableFields));
			return schema;
		}
	}
}
