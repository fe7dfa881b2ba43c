/*
 * Describes a list or library by internal name, display name and description, and derives the URL
 * at which it is located.
 */
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    [Obsolete("Используйте вместо этого DALTEDOR.SharePointDataModel.ListDefinition")]
    public class ListPropertiesDefinition
    {

        /// <summary>
        /// Внутреннее имя
        /// </summary>
        public string InternalName { get; set; }
        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Является ли список библиотекой
        /// </summary>
        public bool IsLibrary { get; set; }
        /// <summary>
        /// Путь
        /// </summary>
        public string Url
        {
            get
            {
                // An explicit Url takes priority; otherwise a library uses its internal name and a
                // list goes under Lists, so the internal name Tasks gives Lists/Tasks for a list
                // and Tasks for a library. Setting Url to null brings the derived value back.
                return customListUrl ?? (IsLibrary ? InternalName : "Lists/" + InternalName);
            }
            set
            {
                customListUrl = value;
            }
        }
        private string customListUrl;

        public ListPropertiesDefinition()
        {
            this.Description = string.Empty;
        }
    }
}
