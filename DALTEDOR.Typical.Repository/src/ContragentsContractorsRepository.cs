using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.Caml;

using Microsoft.SharePoint.Administration;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Репозиторий для работы со списком - Контрагенты
    /// </summary>
    public class ContragentsContractorsRepository : BaseEntityRepository<ContragentsContractorsEntity>
    {
    }
}
