using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Репозитории модуля DALTEDOR.Typical.Repository.ServRootPage.ServRootPage
    /// </summary>
    public class ServRootPageModule
    {


    }
}
