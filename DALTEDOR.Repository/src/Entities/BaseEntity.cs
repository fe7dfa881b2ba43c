using DALTEDOR.Core.Reflection;
using DALTEDOR.Logging;
using Microsoft.SharePoint;

namespace DALTEDOR.Repository.Entities
{
    /// <summary>
    /// Сущность - элемент списка
    /// </summary>
    public class BaseEntity
    {
        /// <summary>
        /// Идентификатор элемента (0 - элемент ещё не добавлен)
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Элемент списка, из которого прочитана сущность
        /// </summary>
        public SPListItem ListItem { get; set; }

        /// <summary>
        /// Пишет значения свойств сущности в журнал
        /// </summary>
        public void LogProperties()
        {
            var category = GetType().Name;
            new Logger(category).Info(this.DumpProperties(), category);
        }
    }

    /// <summary>
    /// Сущность - элемент настраиваемого списка (с названием)
    /// </summary>
    public class BaseGenericListEntity : BaseEntity
    {
        public string Title { get; set; }
    }
}
