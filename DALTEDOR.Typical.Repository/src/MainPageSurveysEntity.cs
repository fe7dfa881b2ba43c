using System;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Опросы
    /// </summary>
    public class MainPageSurveysEntity : BaseEntity
    {

        /// <summary>
        /// URL адрес опроса
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// Дата начала опроса
        /// </summary>
        public DateTime DateSurveys { get; set; }

    }
}
