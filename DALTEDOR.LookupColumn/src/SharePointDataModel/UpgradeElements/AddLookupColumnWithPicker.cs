/*
 * Adds a lookup column with a picker to a list as an upgrade step. Settings come either from
 * property setters after the parameterless constructor or from a LookupColumnWithPickerDefinition
 * in the second constructor. AddFieldToList then fills in missing search and show field lists and
 * passes every setting to ListFieldServiceInst.CreateLookupWithPicker, which creates the field on
 * the list.
 */
using Microsoft.SharePoint;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using DALTEDOR.SharePointDataModel.UpgradeElements.Service;
using DALTEDOR.Logging;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddLookupColumnWithPicker : AddColumnToList
    {
        public string LookupListInternalName { get; set; }
        public string LookupListFieldName { get; set; }
        public bool IsMultipleValue { get; set; }

        public SPRelationshipDeleteBehavior RelationshipDeleteBehavior { get; set; }

        public List<string> SearchFields { get; set; }

        public List<string> ShowFields { get; set; }

        public string LookupListParentWeb { get; set; }
        public string LookupListParentSite { get; set; }

        public bool LookupListIsLibrary { get; set; }

        /// <summary>
        /// Defaults for setter-based use: a single-value lookup on the target list's Title field,
        /// with SPRelationshipDeleteBehavior.None, so deleting a looked-up item neither cascades
        /// nor is blocked.
        /// </summary>
        public AddLookupColumnWithPicker()
        {
            IsMultipleValue = false;
            LookupListFieldName = "Title";
            RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None;
        }

        /// <summary>
        /// The lookup target is copied as internal names. LookupListParentWeb and
        /// LookupListParentSite are left null here, so AddFieldToList falls back to the current web
        /// and site.
        /// </summary>
        public AddLookupColumnWithPicker(ListDefinition listDefinition, LookupColumnWithPickerDefinition lookupColumnDefinition)
            : base(listDefinition, lookupColumnDefinition)
        {
            IsMultipleValue = lookupColumnDefinition.IsMultipleValue;
            LookupListFieldName = lookupColumnDefinition.LookupColumn.InternalName;
            LookupListInternalName = lookupColumnDefinition.LookupList.InternalName;

            IsMultipleValue = lookupColumnDefinition.IsMultipleValue;

            LookupListIsLibrary = lookupColumnDefinition.LookupList.IsLibrary;
            RelationshipDeleteBehavior = lookupColumnDefinition.RelationshipDeleteBehavior;

            // A null definition list leaves the property null, and AddFieldToList later
            // substitutes Title. An empty definition list gives an empty list, which is kept as
            // is.
            if (lookupColumnDefinition.SearchFields != null)
            {
                SearchFields = lookupColumnDefinition.SearchFields.Select(column => column.InternalName).ToList();
            }

            if (lookupColumnDefinition.ShowFields != null)
            {
                ShowFields = lookupColumnDefinition.ShowFields.Select(column => column.InternalName).ToList();
            }
        }

        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            // Defaults are written back to the properties, so a second call on the same instance
            // reuses them.
            if (SearchFields == null)
            {
                SearchFields = new List<string>();
                SearchFields.Add("Title");
            }

            if (ShowFields == null)
            {
                ShowFields = new List<string>();
                ShowFields.Add("Title");
            }

            // A null parent web or site means the lookup list lives where the column is added. For
            // example, a web at /sites/docs with no LookupListParentWeb passes /sites/docs.
            string parentWeb = this.LookupListParentWeb ?? web.ServerRelativeUrl;

            ListFieldServiceInst.CreateLookupWithPicker
            (web, list, InternalName, DisplayName, LookupListParentSite ?? web.Site.Url, parentWeb, LookupListInternalName, LookupListFieldName, IsMultipleValue, RelationshipDeleteBehavior, SearchFields, ShowFields);
        }

    }


}
