using Microsoft.SharePoint;

namespace DALTEDOR.Security
{
    public abstract class BaseSecurityPermission
    {
        /// <summary>
        /// Описывает полномочия, полученные на основе стандартных RoleDefinition.
        /// Возможные значения Reader, Contributor и т.д.
        /// </summary>
        public SPRoleType SPRoleType { get; set; }

        /// <summary>
        /// Описывает полномочия, полученные на основе пользовательского RoleDefinition
        /// </summary>
        public SPRoleDefinition SPRoleDefinition { get; set; }
    }
}
