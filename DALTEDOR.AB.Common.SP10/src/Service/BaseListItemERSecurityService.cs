/*
 * Grants a named role definition to a user taken from a person field of a list item. The list-item
 * overload resolves the user through BaseUserService and attaches a new role assignment to the
 * item. The event-properties overloads resolve the user from the event and pass the event's list
 * item on to the AddRights overload that takes an item and a user.
 */
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseListItemERSecurityService : BaseListItemSecurityService
    {
        #region AddRights(listItem, userFieldName, securityRole)
        public virtual void AddRights(SPListItem listItem, string userFieldName, string securityRole)
        {
            // Check arguments
            CheckHelper.CheckNull(listItem, "listItem");
            CheckHelper.CheckNull(userFieldName, "userFieldName");
            CheckHelper.CheckNull(securityRole, "securityRole");

            // Пробуем найти пользователя
            SPUser user = UserService.Get(listItem, userFieldName);

            // Если пользователь найден
            if (user != null)
            {
                // Создаем и ассоциируем роли с элементами охраняемыми роль 
                // заданную роль для найденного пользователя новой заявки.
                SPRoleAssignment roleAssignment = new SPRoleAssignment(user);
                // Reached only when the person field yields a user; otherwise the item is left
                // untouched. The role is looked up by name in the item's web, so securityRole must
                // name a role definition there.
                SPRoleDefinition definitionEditor = listItem.Web.RoleDefinitions[securityRole];

                roleAssignment.RoleDefinitionBindings.Add(definitionEditor);

                listItem.RoleAssignments.Add(roleAssignment);
            }
        }
        #endregion

        #region AddRights(properties, userFieldName, securityRole)
        /// <summary>
        /// Performs the same user lookup as the list-item overload but reads the field through the
        /// event properties; a null user means no change.
        /// </summary>
        public virtual void AddRights(SPItemEventProperties properties, string userFieldName, string securityRole)
        {
            // Check arguments
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(userFieldName, "userFieldName");
            CheckHelper.CheckNull(securityRole, "securityRole");

            // Пробуем найти пользователя
            SPUser user = UserService.Get(properties, userFieldName);

            // Process request
            if (user != null)
                AddRights(properties, user, securityRole);
        }

        #endregion
        #region AddRights(properties, user, securityRole)
        /// <summary>
        /// Uses properties.ListItem, so it needs an event that carries a list item.
        /// </summary>
        public virtual void AddRights(SPItemEventProperties properties, SPUser user, string securityRole)
        {
            // Check arguments
            CheckHelper.CheckNull(properties, "properties");
            CheckHelper.CheckNull(user, "user");
            CheckHelper.CheckNull(securityRole, "securityRole");

            // Get list item
            SPListItem listItem = properties.ListItem;
            // Process request
            AddRights(listItem, user, securityRole);
        }
        #endregion

        #region UserService
        private BaseUserService UserService
        {
            // A new BaseUserService is created on each access, so no state is kept between calls.
            get { return new BaseUserService(); }
        }
        #endregion

    }
}
