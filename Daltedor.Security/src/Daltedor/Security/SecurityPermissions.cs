/*
 * Collects the permissions a policy record yields, together with how Apply should treat them. Any
 * Add switches the type to Specific, and GetPermissions hands the list out only while the type is
 * Specific.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Описывает полномочия и тип
    /// </summary>
    public class SecurityPermissions
    {
        private IList<SecurityPermission> permissions = new List<SecurityPermission>();

        public SecurityPermissionsType SecurityPermissionsType;

        public void Add(SecurityPermission securityPermission)
        {
            // Adding overrides an Inherited or Custom type set earlier, so a record marked
            // Inherited still becomes Specific once any permission is added.
            this.SecurityPermissionsType = SecurityPermissionsType.Specific;
            this.permissions.Add(securityPermission);
        }

        public void Add(SecurityPermission[] securityPermissions)
        {
            this.SecurityPermissionsType = SecurityPermissionsType.Specific;
            foreach(var permission in securityPermissions)
                this.permissions.Add(permission);
        }


        /// <summary>
        /// Возвращает полномочия, если их тип равен SecurityPermissionsType.Specific
        /// </summary>
        public SecurityPermission[] GetPermissions()
        {
            // Custom and Inherited sets throw here; BaseSecurityManager.Apply calls this only for
            // Specific sets.
            if (SecurityPermissionsType == SecurityPermissionsType.Specific)
                return permissions.ToArray();
            else throw new System.ApplicationException("Невозможно получить набор конкретных разрешений, т.к. они должны быть унаследованы или заданы пользователем");
        }
    }
}
