using DALTEDOR.Repository.Repository;

namespace DALTEDOR.XMLLoading.Repository
{
    /// <summary>
    /// Репозиторий полей загрузки
    /// </summary>
    public class XMLLoadingFields_SyncRepository : BaseEntityRepository<XMLLoadingFields_SyncEntity> {                 
    }
}
