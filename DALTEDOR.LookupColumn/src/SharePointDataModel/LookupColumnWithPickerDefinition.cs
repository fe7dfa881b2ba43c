/*
 * Holds a lookup column's picker settings as column definitions, listing the columns to show and
 * the columns to search, beside what the base lookup definition carries.
 */
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel
{
    public class LookupColumnWithPickerDefinition : LookupColumnDefinition
    {
        public List<ColumnDefinition> ShowFields { get; set; }
        public List<ColumnDefinition> SearchFields { get; set; }

        public LookupColumnWithPickerDefinition(string internalName, string displayName) : base(internalName, displayName) { }
        public LookupColumnWithPickerDefinition(ListDefinition list, ColumnDefinition column) : base(list, column) { }
    }
}
