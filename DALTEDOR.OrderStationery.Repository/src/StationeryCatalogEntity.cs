/*
 * Catalog item entity that adds a Description string to BaseEntity.
 */
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationeryCatalogEntity: BaseEntity
    {
        public string Description { get; set; }
    }
}
