using Microsoft.SharePoint;
using System;
using System.Linq;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Описывает динамические полномочия для пользователя или группы. <br/>
    /// Данное полномочие получает экземпляр SPUser из контекста.
    /// </summary>
    public class SecurityDynamicSPUserPermission : BaseSecurityPermission, ISecurityPermission
    {
        /// <summary>
        /// Получает или задает функцию, которая получает SPUser по SecurityContext
        /// </summary>
        public Func<SecurityContext, SPUser> PrincipalFunc { get; set; }

        /// <summary>
        /// Получает или задает функцию, которая получает массив SPUser по SecurityContext
        /// </summary>
        public Func<SecurityContext, SPUser[]> MultiPrincipalFunc { get; set; }

        [Obsolete("Используйте метод GetPermissions")]
        public SecurityPermission GetPermission(SecurityContext context)
        {
            return new SecurityPermission
            {
                PrincipalName = PrincipalFunc(context).Name,
                SPRoleType = SPRoleType,
                SPRoleDefinition = SPRoleDefinition
            };
        }

        public SecurityPermission[] GetPermissions(SecurityContext context)
        {
            SPUser[] users = null;
            if (MultiPrincipalFunc != null)
                users = MultiPrincipalFunc(context);
            else if (PrincipalFunc != null)
                users = new[] { PrincipalFunc(context) };
            if (users != null && users.Length > 0)
            {
                return users.Select(
                    user => new SecurityPermission
                    {
                        PrincipalName = user.Name,
                        SPRoleType = SPRoleType,
                        SPRoleDefinition = SPRoleDefinition
                    })
                .ToArray();
            }
            return null;
        }
    }
}
