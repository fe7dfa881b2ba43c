/*
 * Checks SharePoint groups, users and administrative rights, and creates missing site groups.
 * IsGroupExists and IsUserExists share the same guards: a null or empty name, a name over 255
 * characters and a null or empty collection all count as not found. IsAdminWithFullRights builds
 * on IsUserExists, and CreateGroupList builds on IsGroupExists.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseSecurityService
    {
        public bool IsGroupExists(SPGroupCollection groups, string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 255 || groups == null || groups.Count == 0)
                return false;
            else
            { 
                // Asks the collection for groups with exactly this name and treats any result as a
                // match.
                return (groups.GetCollection(new string[] { name }).Count > 0);
            }
        }

        public bool IsUserExists(SPUserCollection users, string name)
        {
            bool resultCode = false;

            if (string.IsNullOrEmpty(name) || name.Length > 255 || users == null || users.Count == 0)
                return false;
            else
            { 
                // Linear scan comparing display names with ordinal, case-sensitive equality; login
                // names are not checked here.
                foreach(SPUser user in users)
                {
                    if(user.Name == name)
                    {
                        resultCode = true;
                        break;
                    }
                }
                
                return resultCode;
            }
        }

        #region AdminWithFullRights

        /// <summary>
        /// True only when three things hold. The assignment's member must be found in web.Users by
        /// display name. It must be an application principal or site administrator when looked up
        /// in AllUsers by login name. It must hold a role definition whose name equals the literal
        /// compared below.
        /// </summary>
        protected virtual bool IsAdminWithFullRights(SPWeb web, SPRoleAssignment roleAssignment)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(roleAssignment, "roleAssignment");

            bool resultCode = false;

            SPPrincipal member = roleAssignment.Member;
            if (IsUserExists(web.Users, member.Name))
            {
                SPUser user = web.AllUsers[member.LoginName];
                if (user.IsApplicationPrincipal || user.IsSiteAdmin)
                {
                    //Определяем, что это Администратор с правом Полный доступ
                    SPRoleDefinitionBindingCollection rolesDefinitionBindingCollection = roleAssignment.RoleDefinitionBindings;
                    foreach (SPRoleDefinition roleDefinition in rolesDefinitionBindingCollection)
                    {
                        // Matches by display name, so a role definition with any other name, such
                        // as a differently localized one, is not recognized.
                        if (roleDefinition.Name == "Полный доступ")
                        {
                            resultCode = true;
                            break;
                        }
                    }
                }
            }

            return resultCode;
        }

        #endregion

        #region CreateGroupList

        /// <summary>
        /// Adds each listed name that is not already a site group, so running it again leaves
        /// existing groups untouched. The first site administrator becomes both owner and default
        /// user, so the web needs at least one site administrator; the description is null.
        /// </summary>
        public virtual void CreateGroupList(SPWeb web, List<string> groupNameList)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(groupNameList, "groupNameList");

            SPGroupCollection siteGroups = web.SiteGroups;

            foreach (string groupName in groupNameList)
            {
                if (!IsGroupExists(siteGroups, groupName))
                    siteGroups.Add(groupName, web.SiteAdministrators[0], web.SiteAdministrators[0], null);
            }
        }

        #endregion
    }
}
