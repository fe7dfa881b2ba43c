using DALTEDOR.AB.Common.SP10.Service;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Выполнение SQL-скрипта в базе контента семейства сайтов.
    /// </summary>
    public abstract class SpContentDbService : BaseSpContentDbService
    {
    }
}
