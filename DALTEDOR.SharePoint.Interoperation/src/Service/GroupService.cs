using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Group Service
    /// </summary>
    public static class GroupService
    {
        /// <summary>
        /// Creates the group.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="name">The name.</param>
        /// <param name="decription">The decription.</param>
        /// <exception cref="System.ArgumentNullException">
        /// web - Null or Empty value 
        /// or
        /// name - Null or Empty value;
        /// </exception>
        public static void CreateGroup(SPWeb web, string name, string decription)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(name, "name");

            bool allowUnsafeUpdates = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;
            web.SiteGroups.Add(name, web.Site.Owner, web.CurrentUser, decription);
            web.AllowUnsafeUpdates = allowUnsafeUpdates;
        }

        /// <summary>
        /// Adds the user to group.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="user">The user.</param>
        /// <exception cref="System.ArgumentNullException">
        /// web - Null or Empty value 
        /// or
        /// user - Null or Empty value
        /// or
        /// groupName - Null or Empty value.
        /// </exception>
        public static void AddUserToGroup(SPWeb web, string groupName, SPUser user)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(user, "user");
            CheckHelper.CheckNull(groupName, "groupName");
            bool allowUnsafeUpdates = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;

            SPGroup spGroup = web.SiteGroups[groupName];
            spGroup.AddUser(user);
            spGroup.Update();

            web.AllowUnsafeUpdates = allowUnsafeUpdates;
        }

        /// <summary>
        /// Sets the role to group.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="roleType">Type of the role.</param>
        public static void SetRoleToGroup(SPWeb web, string groupName, SPRoleType roleType)
        {
            bool allowUnsafeUpdates = web.AllowUnsafeUpdates;
            web.AllowUnsafeUpdates = true;
            SPGroup spGroup = web.SiteGroups[groupName];
            SPRoleDefinition contributor = web.RoleDefinitions.GetByType(roleType);
            SPRoleAssignment roleAssignment = new SPRoleAssignment(spGroup);
            roleAssignment.RoleDefinitionBindings.Add(contributor);

            web.RoleAssignments.Add(roleAssignment);

            web.AllowUnsafeUpdates = allowUnsafeUpdates;
        }

        /// <summary>
        /// Deletes the user from group.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="user">The user.</param>
        /// <exception cref="System.ArgumentNullException">
        /// web - Null or Empty value 
        /// or
        /// user - Null or Empty value
        /// or
        /// groupName - Null or Empty value.
        /// </exception>
        public static void DeleteUserFromGroup(SPWeb web, string groupName, SPUser user)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(user, "user");
            CheckHelper.CheckNull(groupName, "groupName");

            SPGroup spGroup = web.SiteGroups[groupName];
            spGroup.RemoveUser(user);
            spGroup.Update();
        }

        /// <summary>
        /// Deletes the group.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <exception cref="System.ArgumentNullException">
        /// web - Null or Empty value 
        /// or
        /// groupName - Null or Empty value.
        /// </exception>
        public static void DeleteGroup(SPWeb web, string groupName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(groupName, "groupName");

            web.Groups.Remove(groupName);
            web.Update();
        }

        /// <summary>
        /// check, that  user is in group
        /// </summary>
        /// <param name="user"></param>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static bool IsUserInGroup(SPUser user, string groupName)
        {
            return user.Groups.Cast<SPGroup>().Any(group => group.Name.Equals(groupName));
        }
    }
}
