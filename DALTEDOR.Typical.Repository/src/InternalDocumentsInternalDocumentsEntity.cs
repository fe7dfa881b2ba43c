using System;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Внутренние документы
    /// </summary>
    public class InternalDocumentsInternalDocumentsEntity : BaseEntity
    {

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Created
        /// </summary>
        public System.DateTime Created { get; set; }

    }
}
