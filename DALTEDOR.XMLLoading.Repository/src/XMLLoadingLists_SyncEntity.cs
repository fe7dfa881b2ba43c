using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.XMLLoading.Repository
{
    /// <summary>
    /// Сущность загрузки
    /// </summary>
    public class XMLLoadingLists_SyncEntity : BaseEntity
    {        
        
        /// <summary>
        /// Наименование
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Внутреннее имя списка синхронизирования синхронизации
        /// </summary>        
        public string List_Internal_Name {get; set;}

        /// <summary>
        /// Загружать файл из библиотеки
        /// </summary>
        public bool  Load_File_From_Library { get; set; }

        /// <summary>
        /// Загружать файл перед синхронизацией
        /// </summary>
        public bool  Load_File_Before_Sync { get; set; }

        /// <summary>
        /// Путь к файлу
        /// </summary>
        public string File_Path { get; set; }

        /// <summary>
        /// Формат файла
        /// </summary>
        public string File_Format { get; set; }

        /// <summary>
        /// Селектор хранения
        /// </summary>
        public string Selector { get; set; }

        /// <summary>
        /// Учетная запись синхронизации
        /// </summary>
        public SPFieldUserValue AccountSync { get; set; }

        /// <summary>
        /// Автор создания
        /// </summary>
        public SPFieldUserValue Author { get; set; }
        

        /// <summary>
        /// Удалять элементы загружаемого списка
        /// </summary>
        public bool DeleteFromList { get; set; }
    }
}
