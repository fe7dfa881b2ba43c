using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Лайки
    /// </summary>
    public class LikesLikesEntity : BaseEntity
    {

        /// <summary>
        /// Пользователь
        /// </summary>
        public SPFieldUserValue WhoLike { get; set; }

        /// <summary>
        /// Веб
        /// </summary>
        public Guid Web { get; set; }

        /// <summary>
        /// Список
        /// </summary>
        public Guid List { get; set; }

        /// <summary>
        /// Элемент
        /// </summary>
        public int Item { get; set; }

        /// <summary>
        /// URL элемента
        /// </summary>
        public SPFieldUrlValue ItemURL { get; set; }

        /// <summary>
        /// Заголовок веба
        /// </summary>
        public string WebTitle { get; set; }

        /// <summary>
        /// Заголовок списка
        /// </summary>
        public string ListTitle { get; set; }

    }
}
