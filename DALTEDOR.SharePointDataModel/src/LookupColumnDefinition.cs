/*
 * Describes a lookup column that names its source list and source column. FieldType is fixed to
 * Lookup, so values map to SPFieldLookupValue, or to the collection type when IsMultipleValue is
 * set.
 */
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel
{
    public class LookupColumnDefinition : ColumnDefinition
    {
        public LookupColumnDefinition()
        {
        }

        public LookupColumnDefinition(string internalName, string displayName) : base(internalName, displayName)
        {
        }

        /// <summary>
        /// Takes its internal and display names from the looked-up column. That column must be
        /// non-null, or evaluating the base-constructor arguments throws.
        /// </summary>
        public LookupColumnDefinition(ListDefinition list, ColumnDefinition column) : base(column.InternalName, column.DisplayName)
        {
            LookupList = list;
            LookupColumn = column;
        }

        /// <summary>
        /// Lookup from list.
        /// </summary>
        public ListDefinition LookupList { get; set; }

        /// <summary>
        /// Lookup field name.
        /// </summary>
        public ColumnDefinition LookupColumn { get; set; }
        public override SPFieldType FieldType { get { return SPFieldType.Lookup; } }

        /// <summary>
        /// Delete behaviour Restrict, cascade or set to null.
        /// </summary>
        public SPRelationshipDeleteBehavior
            RelationshipDeleteBehavior { get; set; }
    }
}
