using System;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Бронирование автотранспорта
    /// </summary>
    public class ReservationsAutoMachinesEntity : BaseEntity
    {

        /// <summary>
        /// Дата начала события
        /// </summary>
        public DateTime EventDate { get; set; }

        /// <summary>
        /// Дата конца события
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Местонахождение
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Автомобиль
        /// </summary>
        public SPFieldLookupValue Car { get; set; }

    }
}
