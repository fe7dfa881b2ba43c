using DALTEDOR.Repository.Repository;

namespace DALTEDOR.XMLLoading.Repository
{
    /// <summary>
    /// Репозиторий журналирования синхронизаций
    /// </summary>
    public class XMLLoadingLists_Sync_HistoryRepository : BaseEntityRepository<XMLLoadingLists_Sync_HistoryEntity> {                 
    }

}
