using System;
using System.Linq;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Describes dynamic security permission for user or group.<br/>
    /// This permission gains access for user or group by login name from context.
    /// </summary>
    public class SecurityDynamicPermission : BaseSecurityPermission, ISecurityPermission
    {
        /// <summary>
        /// Получает или задает функцию, которая получает имя пользователя или группы по SecurityContext
        /// </summary>
        public Func<SecurityContext, string> PrincipalNameFunc { get; set; }

        /// <summary>
        /// Получает или задает функцию, которая получает массив имен пользователей или групп по SecurityContext
        /// </summary>
        public Func<SecurityContext, string[]> MultiPrincipalNameFunc { get; set; }

        [Obsolete("Используйте метод GetPermissions")]
        public SecurityPermission GetPermission(SecurityContext context)
        {
            return new SecurityPermission
                {
                    PrincipalName = PrincipalNameFunc(context),
                    SPRoleType = SPRoleType,
                    SPRoleDefinition = SPRoleDefinition
                };
        }

        public SecurityPermission[] GetPermissions(SecurityContext context)
        {
            string[] principalNames = null;
            if (MultiPrincipalNameFunc != null)
                principalNames = MultiPrincipalNameFunc(context);
            else if (PrincipalNameFunc != null)
                principalNames = new[] { PrincipalNameFunc(context) };
    
            if (principalNames != null && principalNames.Length > 0)
            {
                return principalNames.Select(
                    principalName => new SecurityPermission
                        {
                            PrincipalName = principalName,
                            SPRoleType = SPRoleType,
                            SPRoleDefinition = SPRoleDefinition
                        })
                    .ToArray();
            }
            return null;
        }
    }
}
