using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Фотографии
    /// </summary>
    public class MainPagePicturesEntity : BaseEntity
    {

        /// <summary>
        /// Заголовок фотоальбома
        /// </summary>
        public string Title { get; set; }

    }
}
