/*
 * Grants and removes per-item permissions on SharePoint list items, building on the checks in
 * BaseSecurityService.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseListItemSecurityService:BaseSecurityService
    {
        /// <summary>
        /// A null user is ignored. Otherwise the role definition named securityRole is looked up in
        /// the item's web and bound to a new assignment for that user on the item.
        /// </summary>
        public virtual void AddRights(SPListItem listItem, SPUser user, string securityRole)
        {
            // Check arguments
            CheckHelper.CheckNull(listItem, "listItem");
            CheckHelper.CheckNull(securityRole, "securityRole");

            // Если пользователь найден
            if (user != null)
            {
                // Создаем и ассоциируем роли с элементами охраняемыми роль 
                // заданную роль для найденного пользователя новой заявки.
                SPRoleAssignment roleAssignment = new SPRoleAssignment(user);
                SPRoleDefinition definitionEditor = listItem.Web.RoleDefinitions[securityRole];

                roleAssignment.RoleDefinitionBindings.Add(definitionEditor);
                listItem.RoleAssignments.Add(roleAssignment);
            }
        }

        public virtual void Clear(SPListItem listItem)
        {
            CheckHelper.CheckNull(listItem, "listItem");

            // BreakRoleInheritance(true) first copies the inherited assignments onto the item, so
            // the loop below removes entries from the item's own copy.
            listItem.BreakRoleInheritance(true);
            int count = listItem.RoleAssignments.Count;
            if (count > 0)
            {
                // Indices run from last to first, so removing an entry never shifts one not yet
                // visited; for count 3 they are 2, 1, 0. Assignments that IsAdminWithFullRights
                // accepts are kept.
                for (int i = 0; i < count; ++i)
                {
                    // если это не системный фулл ригхт администратор
                    if (IsAdminWithFullRights(listItem.Web, listItem.RoleAssignments[count - i - 1]) == false)
                    {
                        listItem.RoleAssignments.Remove(count - i - 1);
                    }
                }
            }
        }
    }
}
