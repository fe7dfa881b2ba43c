using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.OrderToSupport.Repository
{
    /// <summary>
    /// Запись списка "Заявки на поддержку".
    /// </summary>
    public class SupportSupport_RequestsEntity : 
        BaseEntity
    {        
        /// <summary>
        /// Наименование
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Описание задачи
        /// </summary>
        public string Task_Description { get; set; }
        /// <summary>
        /// Входные данные
        /// </summary>
        public string Input_Data { get; set; }
        /// <summary>
        /// Комментарии
        /// </summary>
        public string Comments { get; set; }
        /// <summary>
        /// Приоритет
        /// </summary>
        public SPFieldLookupValue Priority { get; set; }
        /// <summary>
        /// Статус
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Автор
        /// </summary>
        public SPFieldUserValue Author { get; set; }
        /// <summary>
        /// Редактор
        /// </summary>
        public SPFieldUserValue Editor { get; set; }
        /// <summary>
        /// Создано
        /// </summary>
        public DateTime Created { get; set; }
    }
}
