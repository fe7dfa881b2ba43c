/*
 * Repository for section entities; StationeryModule assigns its list accessor.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationerySectionsRepository : BaseEntityRepository<StationerySectionsEntity> { }
}
