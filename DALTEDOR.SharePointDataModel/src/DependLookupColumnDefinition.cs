namespace DALTEDOR.SharePointDataModel
{
    /// <summary>
    /// Dependent lookup field definition, which depends on some lookup but is not directly linked with lookup list.
    /// </summary>
    public class DependLookupColumnDefinition : ColumnDefinition
    {
        public DependLookupColumnDefinition()
        {
        }

        /// <remarks>DisplayName and InternalName are copied from depend column</remarks>
        public DependLookupColumnDefinition(LookupColumnDefinition lookupColumn, ColumnDefinition dependColumn)
        {
            DisplayName = dependColumn.DisplayName;
            InternalName = dependColumn.InternalName;
            LookupColumn = lookupColumn;
            DependColumn = dependColumn;
        }

        public ColumnDefinition DependColumn { get; set; }
        public LookupColumnDefinition LookupColumn { get; set; }
    }
}
