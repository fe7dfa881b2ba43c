using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Справочник автомобилей
    /// </summary>
    public class ReservationsAutoMachinesListEntity : BaseEntity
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
        /// Фото
        /// </summary>
        public SPFieldUrlValue Photo { get; set; }

    }
}
