using DALTEDOR.Repository.Entities;

namespace DALTEDOR.OrderToSupport.Repository
{
    /// <summary>
    /// Запись списка "Приоритет".
    /// </summary>
    public class SupportSupport_PriorityEntity : 
        BaseEntity
    {        
        /// <summary>
        /// Наименование
        /// </summary>
        public string Title { get; set; }
    }
}
