using Microsoft.SharePoint;
using System;

namespace DALTEDOR.Security.SecurityConditions
{
    /// <summary>
    /// Описывает условие на основе SPList
    /// </summary>
    public class ListCondition : ICondition
    {
        /// <summary>
        /// Создает экземпляр класса ListCondition 
        /// </summary>
        /// <param name="predicate">Предикат описывающий проверку для SPList</param>
        public ListCondition(Predicate<SPList> predicate)
        {
            this.Predicate = predicate;
        }

        /// <summary>
        /// Возвращает или задает предикат описывающий проверку для SPList
        /// </summary>
        public Predicate<SPList> Predicate { get; set; }

        /// <summary>
        /// Выполняет проверку
        /// </summary>
        /// <param name="context">Контекст, определяющий выполняемое условие</param>
        /// <returns>Возвращает true, если условие выполняется, и false - в противном случае</returns>
        public bool Check(SecurityContext context)
        {
            return this.Predicate(context.List);
        }

        /// <summary>
        /// Возвращает уровень разрешения, заданного SecurityCondition
        /// </summary>
        public PermissionLevel PermissionLevel
        {
            get { return PermissionLevel.List; }
        }
    }
}
