/*
 * Wraps a site group together with the role type it should be granted. The constructor creates the
 * group if it is missing, then caches the SPGroup that every later call uses. AssignPermission
 * grants the role definition matching RoleType. The static factories return the standard groups
 * with fixed names and roles.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.Typical.BL.Security
{
    [Obsolete]
    public class SecurityGroup
    {
        private SPGroup group;
        private SPWeb web;
        
        public string GroupName { get; private set; }
        public SPRoleType RoleType { get; private set; }

        public SecurityGroup(SPWeb web, string groupName, SPRoleType roleType)
        {
            this.web = web;
            this.GroupName = groupName;
            this.RoleType = roleType;                
            EnsureGroup();
        }
        
        protected void EnsureGroup()
        {
            if (!SecurityUtility.IsGroupExist(web, GroupName))
            {
                // The first site administrator becomes both owner and default user. At least one
                // site administrator must exist, or the indexer throws.
                web.SiteGroups.Add(GroupName, web.SiteAdministrators[0], web.SiteAdministrators[0], "Контосо. Типовой портал");
            }

            // The existence check ignores case, so a group whose name differs only in case is
            // reused instead of created.
            group = web.SiteGroups[GroupName];   
        }

        public void Destruct()
        {
             web.SiteGroups.Remove(group.Name); 
        }

        public void AssignPermission(SPSecurableObject securableObject)
        {
            SPRoleDefinition roleDefinition = web.RoleDefinitions.GetByType(RoleType);

            SecurityUtility.AssignPermission(securableObject, group, roleDefinition, true);
        }

        /// <summary>
        /// Breaks inheritance first, copying the inherited assignments, so only this object loses
        /// the group and its parent is unchanged.
        /// </summary>
        public void RemoveGroupPermission(SPSecurableObject securableObject)
        {
            if (!securableObject.HasUniqueRoleAssignments)
                securableObject.BreakRoleInheritance(true);
            securableObject.RoleAssignments.Remove(group);
        }
        
        public void AddUser(SPUser user)
        {
            group.AddUser(user);
        }

        #region Типовые группы

        public static SecurityGroup GetAdministrationGroup(SPWeb web)
        {
            return new SecurityGroup(web, "Администраторы", SPRoleType.Administrator);
        }

        public static SecurityGroup GetAdministrationContentGroup(SPWeb web)
        {
            return new SecurityGroup(web, "Администраторы контента", SPRoleType.Editor);
        }

        public static SecurityGroup GetAllUserGroup(SPWeb web)
        {
            return new SecurityGroup(web, "Все пользователи", SPRoleType.Reader);
        }

        public static SecurityGroup GetEditorGroup(SPWeb web)
        {
            return new SecurityGroup(web, "Редакторы", SPRoleType.Contributor);
        }

        /// <summary>
        /// Each department title gets its own group, named by appending " - Сотрудники" to the
        /// title.
        /// </summary>
        public static SecurityGroup GetDepartmentGroup(SPWeb web, string departmentTitle)
        {
            return new SecurityGroup(web, departmentTitle + " - Сотрудники", SPRoleType.Contributor);
        }

        #endregion

    }
}
