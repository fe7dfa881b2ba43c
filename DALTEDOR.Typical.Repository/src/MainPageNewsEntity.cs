/*
 * Holds one news item: title, preview text, photo link and publication date, plus two undocumented
 * string properties named after SharePoint's built-in fields.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Новости
    /// </summary>
    public class MainPageNewsEntity : BaseEntity
    {

        /// <summary>
        /// Предварительный просмотр текста
        /// </summary>
        public string NewsShortBody { get; set; }

        /// <summary>
        /// Заголовок
        /// </summary>
        public string NewsTitle { get; set; }

        /// <summary>
        /// Фото
        /// </summary>
        public SPFieldUrlValue PhotoURL { get; set; }

        /// <summary>
        /// Дата публикации
        /// </summary>
        public DateTime NewsDate { get; set; }

        /// <summary>
        /// Named like SharePoint's built-in field that holds an item's file name.
        /// </summary>
        public string FileLeafRef { get; set; }

        /// <summary>
        /// Named like SharePoint's built-in field that holds a wiki page's body.
        /// </summary>
        public string WikiField { get; set; }

    }
}
