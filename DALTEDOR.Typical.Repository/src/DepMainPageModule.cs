using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Репозитории модуля DALTEDOR.Typical.Repository.DepMainPage.DepMainPage
    /// </summary>
    public class DepMainPageModule
    {


    }
}
