using Microsoft.SharePoint;
using System;

namespace DALTEDOR.Security.SecurityConditions
{
    /// <summary>
    /// Описывает условие на основе SPListItem
    /// </summary>
    public class ListItemCondition : ICondition
    {
        /// <summary>
        /// Создает экземпляр класса ListItemCondition
        /// </summary>
        /// <param name="predicate">Предикат описывающий проверку для SPListItem</param>
        public ListItemCondition(Predicate<SPListItem> predicate)
        {
            this.Predicate = predicate;
        }

        /// <summary>
        /// Возвращает или задает предикат описывающий проверку для SPListItem
        /// </summary>
        public Predicate<SPListItem> Predicate { get; set; }

        /// <summary>
        /// Выполняет проверку
        /// </summary>
        /// <param name="context">Контекст, определяющий выполняемое условие</param>
        /// <returns>Возвращает true, если условие выполняется, и false - в противном случае</returns>
        public bool Check(SecurityContext context)
        {
            return this.Predicate(context.ListItem);
        }

        /// <summary>
        /// Возвращает уровень разрешения, заданного SecurityCondition
        /// </summary>
        public PermissionLevel PermissionLevel
        {
            get { return PermissionLevel.ListItem; }
        }
    }
}
