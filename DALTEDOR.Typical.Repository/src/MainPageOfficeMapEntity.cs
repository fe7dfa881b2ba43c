using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Карта офиса
    /// </summary>
    public class MainPageOfficeMapEntity : BaseEntity
    {

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Порядок отображения
        /// </summary>
        public int SortNumber { get; set; }

    }
}
