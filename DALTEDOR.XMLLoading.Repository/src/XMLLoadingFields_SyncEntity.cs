using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.XMLLoading.Repository
{
    /// <summary>
    /// Сущность полей загрузки
    /// </summary>
    public class XMLLoadingFields_SyncEntity : BaseEntity
    {        
        /// <summary>
        /// Настройки для списка
        /// </summary>
        public SPFieldLookupValue List_Settings_ID { get; set; }

        /// <summary>
        /// Внутреннее имя поля списка синхронизации
        /// </summary>
        public string Field_Internal_Name_In_List { get; set; }
        
        /// <summary>
        /// Селектор хранения
        /// </summary>
        public string Selector { get; set; }

        /// <summary>
        /// Является ключевым полем
        /// </summary>
        public bool Is_Key_Field { get; set; }
        
        /// <summary>
        /// Является полем фильтра
        /// </summary>
        public bool Is_Filter_Field { get; set; }
 
    }
}
