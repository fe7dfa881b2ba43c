namespace DALTEDOR.Security
{
    /// <summary>
    /// Describes security permission for user or group with sign on of SPRoleType or SPRoleDefinition.
    /// </summary>
    public class SecurityPermission : BaseSecurityPermission, ISecurityPermission
    {
        /// <summary>
        /// Gets or sets group or user name
        /// </summary>
        public string PrincipalName { get; set; }

        [System.Obsolete("Используйте метод GetPermissions")]
        public SecurityPermission GetPermission(SecurityContext context)
        {
            return new SecurityPermission
            {
                PrincipalName = PrincipalName,
                SPRoleType = SPRoleType,
                SPRoleDefinition = SPRoleDefinition
            };
        }

        /// <summary>
        /// Returns a copy of this permission with its group or user name and role.
        /// </summary>
        public SecurityPermission[] GetPermissions(SecurityContext context)
        {
            return new []{ new SecurityPermission
            {
                PrincipalName = PrincipalName,
                SPRoleType = SPRoleType,
                SPRoleDefinition = SPRoleDefinition
            }};
        }
    }
}
