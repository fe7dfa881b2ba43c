using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Комментарии
    /// </summary>
    public class CommentsCommentsEntity : BaseEntity
    {

        /// <summary>
        /// Веб
        /// </summary>
        public string Web { get; set; }

        /// <summary>
        /// Лист
        /// </summary>
        public string List { get; set; }

        /// <summary>
        /// Элемент
        /// </summary>
        public int Item { get; set; }

        /// <summary>
        /// URL элемента
        /// </summary>
        public SPFieldUrlValue ItemURL { get; set; }

        /// <summary>
        /// Фото автора
        /// </summary>
        public SPFieldUrlValue PhotoURL { get; set; }

        /// <summary>
        /// Сотрудник
        /// </summary>
        public SPFieldUrlValue Employee { get; set; }

        /// <summary>
        /// Название веба
        /// </summary>
        public string WebTitle { get; set; }

        /// <summary>
        /// Название листа
        /// </summary>
        public string ListTitle { get; set; }

        /// <summary>
        /// Текст комментария
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Автор комментария
        /// </summary>
        public SPFieldUserValue Author { get; set; }

        /// <summary>
        /// Идефикатор комментария, если это комментарий к комментарию
        /// </summary>
        public string CommentsId { get; set; }

    }
}
