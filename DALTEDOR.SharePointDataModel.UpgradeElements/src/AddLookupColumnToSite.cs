/*
 * Creates a lookup site column that points at a list or library and shows one of its columns, and
 * deletes that column on rollback. Apply allows unsafe updates and resolves the target list
 * through a ListService whose IsLibrary flag comes from LookupListIsLibrary. It then adds the
 * lookup field and sets its title, group, shown column, multi-value flag, indexing, delete
 * behaviour and requirement before saving. The constructors map column and list definitions onto
 * these properties, starting from the parameterless defaults.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Add lookup column to site
    /// </summary>
    public class AddLookupColumnToSite : IUpgardeElement
    {
        /// <summary>
        /// Is column singleValue or multipleValue
        /// </summary>
        public bool IsMultipleValue { get; set; }

        /// <summary>
        /// Display name of the lookup list field
        /// </summary>
        public string LookupListFieldDisplayName { get; set; }

        /// <summary>
        /// LookupListName
        /// </summary>
        public string LookupListInternalName { get; set; }

        /// <summary>
        /// Internal name
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Группа в которую добавляется поле
        /// </summary>
        public string Group { get; set; }

        public bool Required { get; set; }
        public bool LookupListIsLibrary { get; set; }

        public AddLookupColumnToSite()
        {
            // The defaults are a single-value lookup that shows the target column titled "Title",
            // placed in the "Custom" group.
            IsMultipleValue = false;
            
            //Default lookup column
            LookupListFieldDisplayName = "Title";
            Group = "Custom";
        }

        /// <summary>
        /// The shown column is taken by display name, because Apply resolves it against the target
        /// list's fields by that name.
        /// </summary>
        public AddLookupColumnToSite(ColumnDefinition columnName, ListDefinition lookupList, ColumnDefinition lookupListColumn) : this()
        {
            InternalName = columnName.InternalName;
            DisplayName = columnName.DisplayName;
            IsMultipleValue = columnName.IsMultipleValue;
            LookupListInternalName = lookupList.InternalName;
            LookupListIsLibrary = lookupList.IsLibrary;
            LookupListFieldDisplayName = lookupListColumn.DisplayName;
            Required = columnName.IsRequired;
        }

        public AddLookupColumnToSite(LookupColumnDefinition columnName)
            : this()
        {
            InternalName = columnName.InternalName;
            DisplayName = columnName.DisplayName;
            IsMultipleValue = columnName.IsMultipleValue;
            LookupListInternalName = columnName.LookupList.InternalName;
            LookupListIsLibrary = columnName.LookupList.IsLibrary;
            LookupListFieldDisplayName = columnName.LookupColumn.DisplayName;
            Required = columnName.IsRequired;
        }
        /// <summary>
        /// Listservice
        /// </summary>
        private ListService listService = new ListService();

        /// <summary>
        /// Apply
        /// </summary>
        /// <param name="model">Data Model</param>
        /// <param name="web">SPWeb instance</param>
        /// <param name="context">Context</param>
        public virtual void Apply(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            // Unsafe updates are switched on for the field changes and switched off again after
            // the final update.
            web.AllowUnsafeUpdates = true;

            // The flag is written into the shared listService field on every Apply, so the list
            // lookup follows the current LookupListIsLibrary value.
            this.listService.IsLibrary = LookupListIsLibrary;
            SPList lookupList = this.listService.GetList(web, LookupListInternalName);
            // AddLookup's third argument is the required flag. It is passed as false here and set
            // from Required further down. The new field is then fetched by the same name and cast
            // to SPFieldLookup so it can be configured.
            web.Fields.AddLookup(InternalName, lookupList.ID, false);
            SPFieldLookup lookupField = (SPFieldLookup)web.Fields.GetField(InternalName);
            lookupField.Title = DisplayName;
            lookupField.Group = Group;
            // LookupField needs an internal name, so the configured display name, "Title" by
            // default, is resolved to its internal name on the target list.
            lookupField.LookupField = lookupList.Fields.GetField(LookupListFieldDisplayName).InternalName;
            lookupField.AllowMultipleValues = IsMultipleValue;
            lookupField.Indexed = true;
            // With no delete behaviour, deleting an item in the target list neither cascades to
            // nor is blocked by items that refer to it.
            lookupField.RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None;
            lookupField.Required = Required;
            lookupField.Update();

            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Rollback operations
        /// </summary>
        /// <param name="model">Data model</param>
        /// <param name="web">SPWeb</param>
        /// <param name="context">Context</param>
        public void Rollback(DataModel model, SPWeb web, System.Collections.Generic.IDictionary<string, object> context)
        {
            web.AllowUnsafeUpdates = true;
            // The existence guard lets Rollback pass when the field was never created. It also
            // means a same-named field that existed before Apply gets deleted.
            if (web.Fields.ContainsField(InternalName))
            {
                web.Fields.Delete(InternalName);
            }
            web.AllowUnsafeUpdates = false;
        }
    }
}
