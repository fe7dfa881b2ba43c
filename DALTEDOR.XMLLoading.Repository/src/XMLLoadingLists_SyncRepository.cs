using Microsoft.SharePoint;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.XMLLoading.Repository
{
    /// <summary>
    /// Репозиторий загрузки
    /// </summary>
    public class XMLLoadingLists_SyncRepository : BaseEntityRepository<XMLLoadingLists_SyncEntity>  {                 
    }
}
