/*
 * Repository for catalog entities; StationeryModule assigns its list accessor.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationeryCatalogRepository : BaseEntityRepository<StationeryCatalogEntity> { }
}
