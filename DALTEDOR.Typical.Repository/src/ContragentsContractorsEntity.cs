using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Контрагенты
    /// </summary>
    public class ContragentsContractorsEntity : BaseEntity
    {

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Address
        /// </summary>
        public string Address { get; set; }

    }
}
