/*
 * Grants a user or a site group a named permission level on a list, and reduces a list's role
 * assignments to admins with full rights. Permission levels are looked up by name in the web's
 * RoleDefinitions, so securityRole must name an existing level. The admin test,
 * IsAdminWithFullRights, is inherited from BaseSecurityService.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    /// <summary>
    ///     базовый класс для сервисов по управлению правами доступа в списке
    /// </summary>
    public class BaseListSecurityService : BaseSecurityService
    {
        /// <summary>
        ///     добавление нового rights на SPList
        /// </summary>
        public virtual void AddRights(SPList list, SPUser user, string securityRole)
        {
            CheckHelper.CheckNull(list, "listItem");
            CheckHelper.CheckNull(securityRole, "securityRole");

            // A null user is not rejected; the method then changes nothing.
            if (user != null)
            {
                SPRoleAssignment recipientRoleAssignment = new SPRoleAssignment(user);
                SPRoleDefinition roleDefinition = list.ParentWeb.RoleDefinitions[securityRole];
                recipientRoleAssignment.RoleDefinitionBindings.Add(roleDefinition);
                list.RoleAssignments.Add(recipientRoleAssignment);
            }
        }


        /// <summary>
        ///     добавление нового rights на SPList
        /// </summary>
        public virtual void AddGroupRights(SPWeb web, SPList list, string groupName, string securityRole)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(groupName, "groupName");
            CheckHelper.CheckNull(securityRole, "securityRole");

            SPGroup group = web.SiteGroups[groupName];
            if (group != null)
            {
                SPRoleAssignment roleAssignment = new SPRoleAssignment(group);
                SPRoleDefinition roleDefinition = web.RoleDefinitions[securityRole];
                roleAssignment.RoleDefinitionBindings.Add(roleDefinition);
                list.RoleAssignments.Add(roleAssignment);
            }
        }


        /// <summary>
        ///     очистка прав
        /// </summary>
        /// <param name="list"></param>
        public virtual void Clear(SPList list)
        {
            CheckHelper.CheckNull(list, "list");

            // Passing true copies the parent's assignments onto the list, so the loop below starts
            // from the inherited set rather than an empty one.
            list.BreakRoleInheritance(true);

            int roleCnt = list.RoleAssignments.Count;
            if (roleCnt > 0)
            {
                // The count is read once and the indexes run from last to first, so a removal
                // never shifts an entry still to be visited: with 3 entries, i = 0, 1, 2 checks
                // indexes 2, 1, 0.
                for (int i = 0; i < roleCnt; i++)
                {
                    if (!this.IsAdminWithFullRights(list.ParentWeb, list.RoleAssignments[roleCnt - i - 1]))
                    {
                        list.RoleAssignments.Remove(roleCnt - i - 1);
                    }
                }
            }
        }
    }
}
