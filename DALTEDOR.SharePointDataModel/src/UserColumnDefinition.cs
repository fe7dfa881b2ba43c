/*
 * Describes a person column with a selection mode and group. FieldType is fixed to User, so values
 * map to SPFieldUserValue, or to SPFieldUserValueCollection when IsMultipleValue is set.
 */
namespace DALTEDOR.SharePointDataModel
{
    using System.Diagnostics.Contracts;

    using Microsoft.SharePoint;

    public class UserColumnDefinition : ColumnDefinition
    {
        public override SPFieldType FieldType
        {
            get { return SPFieldType.User; }
        }

        public SPFieldUserSelectionMode SelectionMode { get; set; }

        public string SelectionGroup { get; set; }

        public UserColumnDefinition()
        {
        }

        /// <summary>
        /// Assigns the names directly; the implicit base() call still runs first.
        /// </summary>
        public UserColumnDefinition(string internalName, string displayName)
        {
            this.InternalName = internalName;
            this.DisplayName = displayName;
        }
    }
}
