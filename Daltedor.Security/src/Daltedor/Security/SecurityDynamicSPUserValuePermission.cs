using Microsoft.SharePoint;
using System;
using System.Linq;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Describes dynamic security permission for group or user by SPFieldUserValue.<br/>
    /// This permission gains access for principal from SPFieldUserValue in context.
    /// </summary>
    public class SecurityDynamicSPUserValuePermission : BaseSecurityPermission, ISecurityPermission
    {
        /// <summary>
        /// Gets or sets function that receives SPFieldUserValue by SecurityContext
        /// </summary>
        public Func<SecurityContext, SPFieldUserValue> PrincipalFunc { get; set; }

        /// <summary>
        /// Gets or sets function that receives array of SPFieldUserValue by SecurityContext
        /// </summary>
        public Func<SecurityContext, SPFieldUserValue[]> MultiPrincipalFunc { get; set; }

        [Obsolete("Используйте метод GetPermissions")]
        public SecurityPermission GetPermission(SecurityContext context)
        {
            return new SecurityPermission
            {
                PrincipalName = PrincipalFunc(context).LookupValue,
                SPRoleType = SPRoleType,
                SPRoleDefinition = SPRoleDefinition
            };
        }

        public SecurityPermission[] GetPermissions(SecurityContext context)
        {
            SPFieldUserValue[] users = null;
            if (MultiPrincipalFunc != null)
                users = MultiPrincipalFunc(context);
            else if (PrincipalFunc != null)
                users = new[] { PrincipalFunc(context) };
            if (users != null && users.Length > 0)
            {
                return users.Select(
                    user => new SecurityPermission
                    {
                        PrincipalName = user.LookupValue,
                        SPRoleType = SPRoleType,
                        SPRoleDefinition = SPRoleDefinition
                    })
                .ToArray();
            }
            return null;
        }
    }
}
