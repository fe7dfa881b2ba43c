using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Рекомендуем посетить
    /// </summary>
    public class MainPageRecommendedEntity : BaseEntity
    {

        /// <summary>
        /// URL адрес
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// Комментарии
        /// </summary>
        public string Comments { get; set; }

    }
}
