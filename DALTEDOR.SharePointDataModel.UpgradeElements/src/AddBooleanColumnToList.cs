/*
 * Adds a boolean column to a list as one upgrade step. It relies on the AddColumnToList base for
 * the existence check, the form and display settings, and rollback, and supplies only the call
 * that creates the field.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddBooleanColumnToList : AddColumnToList
    {
        /// <summary>
        /// This bool hides the base string DefaultValue, and only this one reaches CreateBoolean.
        /// Constructors that take a definition leave it at false.
        /// </summary>
        public bool DefaultValue { get; set; }

        public AddBooleanColumnToList()
        {
            DefaultValue = false;
        }

        public AddBooleanColumnToList(BooleanColumnDefinition columnDefinition)
            : base(columnDefinition)
        {
        }

        public AddBooleanColumnToList(ListDefinition listDefinition, BooleanColumnDefinition columnDefinition)
            : base(listDefinition, columnDefinition)
        {
        }

        protected override void AddFieldToList(SPWeb web, SPList list)
        {
            // The base Apply calls this after its existence check and before it sets the required
            // flag and form visibility.
            ListFieldServiceInst.CreateBoolean(web, list, InternalName, DisplayName, Required, DefaultValue);
        }

    }
}
