/*
 * Applies a SecurityPolicy's result to a SharePoint web, list, list item or folder. Each public
 * AssignPermissions overload fixes the PermissionLevel for its object and calls the private
 * overload. That overload asks the policy for SecurityPermissions under the given context and
 * passes them to Apply together with context.Web. Apply either resets inheritance, or breaks it
 * and adds one role assignment per permission, resolving principals through EnsurePrincipal and
 * custom roles through EnsureRoleDefinition. Any other permissions type leaves the object
 * untouched, and Apply is virtual so a subclass can run it against a different web.
 */
using Microsoft.SharePoint;
using System;
using System.Linq;
namespace DALTEDOR.Security
{
    /// <summary>
    /// Обеспечивает управление Property Scopes
    /// </summary>
    public abstract class BaseSecurityManager
    {
        /// <summary>
        /// Назначает разрешения для указанного объекта
        /// </summary>
        /// <param name="securableObject">Securable object</param>
        /// <param name="permissionLevel">PermissionLevel</param>
        private void AssignPermissions(SPSecurableObject securableObject, PermissionLevel permissionLevel, SecurityContext context, SecurityPolicy securityPolicy)
        {
            // The policy returns the first matching record's permissions, or a Custom set when no
            // record matches, which Apply then ignores.
            var securityPermissions = securityPolicy.GetPermissions(permissionLevel, context);
            Apply(securableObject, securityPermissions, context.Web);
        }

        /// <summary>
        /// Назначает разрешения для указанного веб сайта
        /// </summary>
        /// <param name="web">SPWeb</param>
        public void AssignPermissions(SPWeb web, SecurityContext context, SecurityPolicy securityPolicy)
        {
            AssignPermissions(web, PermissionLevel.Web, context, securityPolicy);
        }

        /// <summary>
        /// Назначает разрешения для указанного списка
        /// </summary>
        /// <param name="list">SPList</param>
        public void AssignPermissions(SPList list, SecurityContext context, SecurityPolicy securityPolicy)
        {
            AssignPermissions(list, PermissionLevel.List, context, securityPolicy);
        }

        /// <summary>
        /// Назначает разрешения для указанного элемента списка
        /// </summary>
        public void AssignPermissions(SPListItem item, SecurityContext context, SecurityPolicy securityPolicy)
        {
            AssignPermissions(item, PermissionLevel.ListItem, context, securityPolicy);
        }


        /// <summary>
        /// Назначает разрешения для указанной папки
        /// </summary>
        public void AssignPermissions(SPFolder folder, SecurityContext context, SecurityPolicy securityPolicy)
        {
            // A folder is secured through its list item, so it is matched against ListItem-level
            // conditions.
            AssignPermissions(folder.Item, PermissionLevel.ListItem, context, securityPolicy);
        }

        /// <summary>
        /// Проверяет, есть группа с указанным именем на веб сайте
        /// </summary>
        public bool IsGroupExist(SPWeb web, string groupName)
        {
            // Names are compared ignoring case, so "Editors" and "editors" count as the same site
            // group.
            return web.SiteGroups.Cast<SPGroup>().Any(g => String.Compare(g.Name, groupName, true) == 0);
        }

        /// <summary>
        /// Проверяет, есть пользователь с указанным логином на веб сайте
        /// </summary>
        public bool IsUserExist(SPWeb web, string loginName)
        {
            // Login names are compared ignoring case across the site collection's users.
            return web.SiteUsers.Cast<SPUser>().Any(user => String.Compare(user.LoginName, loginName, true) == 0);
        }

        /// <summary>
        /// Обеспечивает управление Property Scopes
        /// </summary>
        protected virtual void Apply(SPSecurableObject securableObject, SecurityPermissions permissions, SPWeb web)
        {
            // Inherited drops the unique assignments, Specific rebuilds them, and any other type,
            // such as Custom, changes nothing.
            if (permissions.SecurityPermissionsType == SecurityPermissionsType.Inherited)
                securableObject.ResetRoleInheritance();
            else if (permissions.SecurityPermissionsType == SecurityPermissionsType.Specific)
            {
                var perms = permissions.GetPermissions();
                // Only a root web skips the break, since it has no parent to inherit from; lists
                // and items always take the break branch.
                var isNotRootWeb = securableObject is SPWeb ? !(securableObject as SPWeb).IsRootWeb : true;
                if (isNotRootWeb)
                {
                    // Resetting before breaking without copying keeps role assignments left from
                    // an earlier Specific run from staying next to the new ones.
                    if (securableObject.HasUniqueRoleAssignments) 
                        securableObject.ResetRoleInheritance();
                    securableObject.BreakRoleInheritance(false);
                }

                // Each permission yields one new assignment with exactly one role binding.
                foreach (var perm in perms)
                {
                    var principal = EnsurePrincipal(perm.PrincipalName, web);
                    var assignment = new SPRoleAssignment(principal);
                    SPRoleDefinition roleDefinition = null;

                    // A custom role definition takes precedence over SPRoleType when both are set.
                    if (perm.SPRoleDefinition != null)
                        roleDefinition = EnsureRoleDefinition(perm.SPRoleDefinition, web);
                    else
                        roleDefinition = web.RoleDefinitions.GetByType(perm.SPRoleType);

                    assignment.RoleDefinitionBindings.Add(roleDefinition);
                    securableObject.RoleAssignments.Add(assignment);
                }
            }
        }

        /// <summary>
        /// Обеспечивает создание пользователя или группы и предосталяет ссылку на SPPrincipal
        /// </summary>
        /// <param name="web">SPWeb</param>
        /// <param name="principalName">Название пользователя или группы</param>
        /// <returns>SPPrincipal</returns>
        protected SPPrincipal EnsurePrincipal(string principalName, SPWeb web)
        {
            // A login name matching a site user wins; otherwise the name is treated as a site
            // group and created when absent.
            if (IsUserExist(web, principalName))
                return web.SiteUsers[principalName];
            else if (!IsGroupExist(web, principalName))
            {
                try
                {
                    // The new group gets the first site administrator as both owner and default
                    // member, with an empty description.
                    web.SiteGroups.Add(principalName, web.SiteAdministrators[0], web.SiteAdministrators[0], "");
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Произошла ошибка при создании группы: " + principalName, ex);
                }
            }
            return web.SiteGroups[principalName];
        }

        /// <summary>
        /// Обеспечивает создание указанного RoleDefinition и возвращает его в случае успеха
        /// </summary>
        protected SPRoleDefinition EnsureRoleDefinition(SPRoleDefinition customRoleDefinition, SPWeb web)
        {
            // Unlike the principal lookups, role definition names are matched exactly, case
            // included.
            var rd = web.RoleDefinitions.Cast<SPRoleDefinition>().FirstOrDefault(roleDefinition => roleDefinition.Name == customRoleDefinition.Name);
            if (rd != null)
            {
                return rd;
            }
            else
            {
                // The previous AllowUnsafeUpdates value is saved and put back after the add.
                var allowUnsafeStatus = web.AllowUnsafeUpdates;
                web.AllowUnsafeUpdates = true;
                if (!web.IsRootWeb)
                {
                    // A sub-web that inherits role definitions first takes a copy of the parent's
                    // definitions, keeping its own role assignments, so that it can hold a
                    // definition of its own.
                    web.RoleDefinitions.BreakInheritance(true, true);
                    web.Update();
                }
                web.RoleDefinitions.Add(customRoleDefinition);
                web.AllowUnsafeUpdates = allowUnsafeStatus;
                // Reads the definition back by name to return the web's stored instance rather
                // than the object passed in.
                return web.RoleDefinitions[customRoleDefinition.Name];
            }
        }
    }
}
