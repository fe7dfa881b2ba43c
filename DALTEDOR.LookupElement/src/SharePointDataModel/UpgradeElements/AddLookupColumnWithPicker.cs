/*
 * Adds a lookup column with a picker to a list, as an upgrade element built on AddColumnToList.
 * The instance is configured either through its properties after the parameterless constructor or
 * from a list definition and a LookupColumnWithPickerDefinition. When the field is added, unset
 * search and show lists default to Title, and the parent site and web default to the current ones.
 * Everything then goes to ListFieldServiceInst.CreateLookupWithPicker in a single call.
 */
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel.UpgradeElements.Service;
using DALTEDOR.LookupElement;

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
        /// Unless set otherwise, the lookup is single-valued, shows the target list's Title and
        /// uses SPRelationshipDeleteBehavior.None for deletions in the target list.
        /// </summary>
        public AddLookupColumnWithPicker()
        {
            IsMultipleValue = false;
            LookupListFieldName = "Title";
            RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None;
        }

        /// <summary>
        /// The target list and column are taken by internal name. The parent web and site are not
        /// copied, so they stay null and resolve to the current web and site later.
        /// </summary>
        public AddLookupColumnWithPicker(ListDefinition listDefinition ,LookupColumnWithPickerDefinition lookupColumnDefinition)
            : base(listDefinition, lookupColumnDefinition)
        {
            this.IsMultipleValue = lookupColumnDefinition.IsMultipleValue;
            this.LookupListFieldName = lookupColumnDefinition.LookupColumn.InternalName;
            this.LookupListInternalName = lookupColumnDefinition.LookupList.InternalName;
            this.IsMultipleValue = lookupColumnDefinition.IsMultipleValue;
            this.LookupListIsLibrary = lookupColumnDefinition.LookupList.IsLibrary;
            this.RelationshipDeleteBehavior = lookupColumnDefinition.RelationshipDeleteBehavior;
            // Each column definition is reduced to its InternalName. For example, search fields
            // Title and Code become the list ["Title", "Code"].
            if (lookupColumnDefinition.SearchFields != null)
            {
                SearchFields = lookupColumnDefinition.SearchFields
                    .Select(column => column.InternalName)
                    .ToList();
            }
            // As with search fields, a null source leaves ShowFields null, so the Title default
            // applies in AddFieldToList.
            if (lookupColumnDefinition.ShowFields != null)
            {
                ShowFields = lookupColumnDefinition.ShowFields
                    .Select(column => column.InternalName)
                    .ToList();
            }
        }

        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            // The default is assigned only when the list is null. An empty list configured by a
            // caller passes through unchanged.
            if (SearchFields == null)
            {
                this.SearchFields = new List<string>();
                this.SearchFields.Add("Title");
            }

            if (ShowFields == null)
            {
                this.ShowFields = new List<string>();
                this.ShowFields.Add("Title");
            }

            // This local hides the property of the same name, so the property has to be read
            // through this. Renaming either side changes which value is used.
            var LookupListParentWeb = this.LookupListParentWeb ?? web.ServerRelativeUrl;

            // The site falls back to web.Site.Url, a full URL, while the web falls back to
            // web.ServerRelativeUrl, a server-relative path.
            ListFieldServiceInst.CreateLookupWithPicker
                (
                    web
                    , list
                    , InternalName
                    , DisplayName
                    , this.LookupListParentSite ?? web.Site.Url
                    , LookupListParentWeb
                    , LookupListInternalName
                    , LookupListFieldName
                    , IsMultipleValue
                    , RelationshipDeleteBehavior
                    , SearchFields
                    , ShowFields
                );
        }
    }
}
