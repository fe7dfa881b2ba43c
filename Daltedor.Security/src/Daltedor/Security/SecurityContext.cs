using Microsoft.SharePoint;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Описывает контекст для листа, элемента списка, сайта
    /// </summary>
    public class SecurityContext
    {
        /// <summary>
        /// Получает или задает SPList
        /// </summary>
        public SPList List { get; set; }

        /// <summary>
        /// Получает или задает SPWeb
        /// </summary>
        public SPWeb Web { get; set; }

        /// <summary>
        /// Получает или задает SPListItem
        /// </summary>
        public SPListItem ListItem { get; set; }

        /// <summary>
        /// Создает экземпляр класса SecurityContext
        /// </summary>
        public SecurityContext()
        {
        }

        /// <summary>
        /// Создает экземпляр класса SecurityContext для указанного веб сайта
        /// </summary>
        /// <param name="web">SPWeb</param>
        public SecurityContext(SPWeb web)
            : this()
        {
            this.Web = web;
        }

        /// <summary>
        /// Создает экземпляр класса SecurityContext для указанного листа, расположенного на указанном веб сайте
        /// </summary>
        /// <param name="web">SPWeb</param>
        /// <param name="list">SPList</param>
        public SecurityContext(SPWeb web, SPList list)
            : this(web)
        {
            this.List = list;
        }

        /// <summary>
        /// Создает экземпляр класса SecurityContext для указанного элемента списка,
        /// расположенного в указанном листе на указанном веб сайте
        /// </summary>
        /// <param name="web">SPWeb</param>
        /// <param name="list">SPList</param>
        /// <param name="listItem">SPListItem</param>
        public SecurityContext(SPWeb web, SPList list, SPListItem listItem)
            : this(web, list)
        {
            this.ListItem = listItem;
        }
    }
}
