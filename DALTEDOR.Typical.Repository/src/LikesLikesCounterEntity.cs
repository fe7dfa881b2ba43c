using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - СчетчикЛайков
    /// </summary>
    public class LikesLikesCounterEntity : BaseEntity
    {

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Ссылка
        /// </summary>
        public SPFieldUrlValue ItemURL { get; set; }

        /// <summary>
        /// Число лайков
        /// </summary>
        public int? Count { get; set; }

        /// <summary>
        /// Элемент
        /// </summary>
        public string ItemURLStr { get; set; }

        /// <summary>
        /// Элемент
        /// </summary>
        public int? ItemID { get; set; }

    }
}
