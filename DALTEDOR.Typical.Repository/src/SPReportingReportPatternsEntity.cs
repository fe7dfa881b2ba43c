using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку [шаблоны отчетов]
    /// </summary>
    public class SPReportingReportPatternsEntity : BaseEntity
    {

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Name { get; set; }

    }
}
