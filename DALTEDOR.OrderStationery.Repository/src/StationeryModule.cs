/*
 * Builds configured repositories for four stationery lists: sections, order elements, orders and
 * catalog. Each property getter creates a new repository and a ListItemAccessor for its entity
 * type. It wraps the field-to-property mappings in a ListItemFieldMapper, sets the list title and
 * attaches the accessor. Nothing is cached, so every read returns a separate, fully configured
 * instance. StationeryDataModelRepositoryFactory routes lists by matching their titles against the
 * ListName values set here.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;
using Microsoft.SharePoint;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationeryModule
    {
        /// <summary>
        /// Maps the ID, CatalogLink and Title list fields onto the same-named
        /// StationerySectionsEntity properties.
        /// </summary>
        public StationerySectionsRepository SectionsRepository
        {
            get
            {
                StationerySectionsRepository rep = new StationerySectionsRepository();

                ListItemAccessor<StationerySectionsEntity> listItemAccessor = new ListItemAccessor<StationerySectionsEntity>();
                // The field name and the property name are identical in every mapping in this
                // module, so renaming an entity property means changing the matching string here
                // too.
                List<FieldToEntityPropertyMapping> fieldToEntityPropertyMappings = new List<FieldToEntityPropertyMapping>();
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("CatalogLink", "CatalogLink", false));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("Title", "Title", false));
                ListItemFieldMapper listItemFieldMapper = new ListItemFieldMapper(fieldToEntityPropertyMappings.ToArray());
                listItemAccessor.ListItemFieldMapper = listItemFieldMapper;
                // This title must equal the SharePoint list's title exactly, or the factory throws
                // instead of returning this repository.
                listItemAccessor.ListName = "Категории";

                // The repositories' query methods run through this accessor, for example
                // ListItemAccessor.GetEntities in the orders and order-elements repositories.
                rep.ListItemAccessor = listItemAccessor;

                return rep;
            }
        }

        /// <summary>
        /// Maps the three lookup fields and the nullable Number onto
        /// StationeryOrdersElementsEntity.
        /// </summary>
        public StationeryOrdersElementsRepository OrdersElementsRepository
        {
            get
            {
                StationeryOrdersElementsRepository rep = new StationeryOrdersElementsRepository();

                ListItemAccessor<StationeryOrdersElementsEntity> listItemAccessor = new ListItemAccessor<StationeryOrdersElementsEntity>();
                List<FieldToEntityPropertyMapping> fieldToEntityPropertyMappings = new List<FieldToEntityPropertyMapping>();
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("StationeryOrder", "StationeryOrder", false));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("CatalogElement", "CatalogElement", false));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("Number", "Number", false));
                // Across this module, Nomenclature and the ID mappings are the only ones given
                // true as the third argument.
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("Nomenclature", "Nomenclature", true));
                ListItemFieldMapper listItemFieldMapper = new ListItemFieldMapper(fieldToEntityPropertyMappings.ToArray());
                listItemAccessor.ListItemFieldMapper = listItemFieldMapper;
                // StationeryOrdersElementsRepository filters this list on its StationeryOrder
                // lookup.
                listItemAccessor.ListName = "Элементы заказов";

                rep.ListItemAccessor = listItemAccessor;

                return rep;
            }
        }

        /// <summary>
        /// Maps Created, Status and Author onto a DateTime, a StationeryStatusType and an
        /// SPFieldUserValue on StationeryOrdersEntity.
        /// </summary>
        public StationeryOrdersRepository OrdersRepository
        {
            get
            {
                StationeryOrdersRepository rep = new StationeryOrdersRepository();

                ListItemAccessor<StationeryOrdersEntity> listItemAccessor = new ListItemAccessor<StationeryOrdersEntity>();
                List<FieldToEntityPropertyMapping> fieldToEntityPropertyMappings = new List<FieldToEntityPropertyMapping>();
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("Created", "Created", false));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("Status", "Status", false));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("Author", "Author", false));
                ListItemFieldMapper listItemFieldMapper = new ListItemFieldMapper(fieldToEntityPropertyMappings.ToArray());
                listItemAccessor.ListItemFieldMapper = listItemFieldMapper;
                // StationeryOrdersRepository filters this list by its numeric ID field.
                listItemAccessor.ListName = "Заказы";

                rep.ListItemAccessor = listItemAccessor;

                return rep;
            }
        }

        /// <summary>
        /// The catalog maps only ID and Description, matching the single property
        /// StationeryCatalogEntity declares.
        /// </summary>
        public StationeryCatalogRepository CatalogRepository
        {
            get
            {
                StationeryCatalogRepository rep = new StationeryCatalogRepository();

                ListItemAccessor<StationeryCatalogEntity> listItemAccessor = new ListItemAccessor<StationeryCatalogEntity>();
                List<FieldToEntityPropertyMapping> fieldToEntityPropertyMappings = new List<FieldToEntityPropertyMapping>();
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
                fieldToEntityPropertyMappings.Add(new FieldToEntityPropertyMapping("Description", "Description", false));
                ListItemFieldMapper listItemFieldMapper = new ListItemFieldMapper(fieldToEntityPropertyMappings.ToArray());
                listItemAccessor.ListItemFieldMapper = listItemFieldMapper;
                listItemAccessor.ListName = "Каталог";

                rep.ListItemAccessor = listItemAccessor;

                return rep;
            }
        }
    }
}
