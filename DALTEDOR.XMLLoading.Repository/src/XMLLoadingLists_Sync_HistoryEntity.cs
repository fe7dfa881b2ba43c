using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.XMLLoading.Repository
{
    /// <summary>
    /// Сущность журналирования синхронизаций
    /// </summary>
    public class XMLLoadingLists_Sync_HistoryEntity : BaseEntity
    {        
        /// <summary>
        /// Описание списка синхронизации
        /// </summary>
        public string List_Settings_DataSource { get; set; }

        /// <summary>
        /// Количество созданных записей
        /// </summary>
        public int Num_Create_Entries { get; set; }

        /// <summary>
        /// Количество обновленных записей
        /// </summary>
        public int Num_Update_Entries { get; set; }

        /// <summary>
        /// Количество удаленных записей
        /// </summary>
        public int Num_Delete_Entries { get; set; }

        /// <summary>
        /// Пользователь запустивший процесс синхронизаии
        /// </summary>
        public SPFieldUserValue Author { get; set; }

        /// <summary>
        /// Дата начала запуска процесса
        /// </summary>
        public string Created { get; set; }
    }
}
