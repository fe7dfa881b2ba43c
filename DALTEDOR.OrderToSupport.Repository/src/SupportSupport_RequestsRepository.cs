using DALTEDOR.Repository.Repository;

namespace DALTEDOR.OrderToSupport.Repository
{
    /// <summary>
    /// Репозиторий для списка "Заявки на поддержку".
    /// </summary>
    public class SupportSupport_RequestsRepository :
        BaseEntityRepository<SupportSupport_RequestsEntity>
    {
    }
}
