using Microsoft.SharePoint;
using System;

namespace DALTEDOR.Security.SecurityConditions
{
    /// <summary>
    /// Описывает условие на основе SPFolder
    /// </summary>
    public class FolderCondition : ICondition
    {
        /// <summary>
        /// Создает экземпляр класса FolderCondition
        /// </summary>
        /// <param name="predicate">Предикат описывающий проверку для SPFolder</param>
        public FolderCondition(Predicate<SPFolder> predicate)
        {
            this.Predicate = predicate;
        }

        /// <summary>
        /// Возвращает или задает предикат описывающий проверку для SPFolder
        /// </summary>
        public Predicate<SPFolder> Predicate { get; set; }

        /// <summary>
        /// Выполняет проверку
        /// </summary>
        /// <param name="context">Контекст, определяющий выполняемое условие</param>
        /// <returns>Возвращает true, если условие выполняется, и false - в противном случае</returns>
        public bool Check(SecurityContext context)
        {
            if (context.ListItem == null || context.ListItem.Folder == null) return false;
            return this.Predicate(context.ListItem.Folder);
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
