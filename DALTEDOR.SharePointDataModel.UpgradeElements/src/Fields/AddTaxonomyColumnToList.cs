/*
 * Adds a managed-metadata column to a list, reusing the list lookup of AddColumnToList. The
 * constructors copy the taxonomy settings from a TaxonomyColumnDefinition and, optionally, the
 * target list from a ListDefinition. The override then hands these settings, with the inherited
 * internal and display names, to CreateTaxonomy.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation;
using DALTEDOR.SharePoint.Interoperation.Service;
using System.Linq;

namespace DALTEDOR.SharePointDataModel.UpgradeElements.Fields
{
    /// <summary>
    /// Upgrade element to dadd taxonomy column to list
    /// </summary>
    public class AddTaxonomyColumnToList : AddColumnToList
    {
        /// <summary>
        /// When TRUE this instructs the field to handle multiple values
        /// </summary>
        public bool IsMultipleValue { get; set; }
        /// <summary>
        /// The name of the taxonomy term store to derive possible values from
        /// </summary>
        public string TermStoreName { get; set; }
        /// <summary>
        /// The display name of the taxonomy group under which the term set is placed under
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// The display name of the taxonomy term set under which possible terms are stored
        /// </summary>
        public string TermSetName { get; set; }
        /// <summary>
        /// When TRUE this allows the ability to create new values in the taxonomy field's edit form
        /// </summary>
        public bool CreateValuesInEditForm { get; set; }
        /// <summary>
        /// When TRUE the value is added to drop down
        /// </summary>
        public bool Open { get; set; }

        public AddTaxonomyColumnToList()
            : base()
        { }

        /// <summary>
        /// The base constructor runs first with the same definition. The taxonomy-specific values
        /// are then copied on top of it.
        /// </summary>
        public AddTaxonomyColumnToList(TaxonomyColumnDefinition columnDefinition)
            : base(columnDefinition)
        {
            this.IsMultipleValue = ((ColumnDefinition)columnDefinition).IsMultipleValue;
            this.TermStoreName = columnDefinition.TermStoreName;
            this.GroupName = columnDefinition.GroupName;
            this.TermSetName = columnDefinition.TermSetName;
            this.CreateValuesInEditForm = columnDefinition.CreateValuesInEditForm;
            this.Open = columnDefinition.Open;
        }

        /// <summary>
        /// Chaining to the one-definition constructor fills in the column and taxonomy settings
        /// first. Only the list internal name and the library flag come from listDefinition.
        /// </summary>
        public AddTaxonomyColumnToList(ListDefinition listDefinition, TaxonomyColumnDefinition columnDefinition)
            : this(columnDefinition)
        {
            this.ListInternalName = listDefinition.InternalName;
            this.IsLibrary = listDefinition.IsLibrary;
        }

        /// <summary>
        /// Overrides the base class's field-creation step. All term store lookup and field setup
        /// are left to CreateTaxonomy, which receives this element's current property values.
        /// </summary>
        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            //add a column
            ListFieldServiceInst.CreateTaxonomy(web, list, InternalName, DisplayName, this.IsMultipleValue, this.TermStoreName, this.GroupName, this.TermSetName, this.CreateValuesInEditForm, this.Open);
        }
    }
}
