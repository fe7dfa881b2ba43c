using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Бланки документов
    /// </summary>
    public class DocumentStoreDocumentStoreEntity : BaseEntity
    {

        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title { get; set; }

    }
}
