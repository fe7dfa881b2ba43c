using DALTEDOR.Repository.Repository;

namespace DALTEDOR.OrderToSupport.Repository
{
    /// <summary>
    /// Репозиторий для списка "Приоритет".
    /// </summary>
    public class SupportSupport_PriorityRepository :
        BaseEntityRepository<SupportSupport_PriorityEntity>
    {
    }
}
