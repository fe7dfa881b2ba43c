/*
 * Turns a user field's value collection into one SecurityPermission per value. Each permission is
 * named by the value's LookupValue and carries this object's role type and role definition.
 * GetUserValuesList always builds a list, which is empty when PrincipalFunc is unset or returns
 * null.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Describes dynamic security permission for group or user by SPFieldUserValueCollection.<br/>
    /// This permission gains access for principal from SPFieldUserValueCollection in context.
    /// </summary>
    public class SecurityDynamicSPUserValueCollectionPermission : BaseSecurityPermission, ISecurityPermission
    {
        /// <summary>
        /// Gets or sets function that receives SPFieldUserValueCollection by SecurityContext
        /// </summary>
        public Func<SecurityContext, SPFieldUserValueCollection> PrincipalFunc { get; set; }

        [Obsolete("Используйте метод GetPermissions")]
        public SecurityPermission GetPermission(SecurityContext context)
        {
            var userValues = this.GetUserValuesList(context);
            if (userValues.Count == 0)
            {
                // The single-result method returns null for an empty collection and otherwise uses
                // only the first value.
                return null;
            }
            return new SecurityPermission
            {
                PrincipalName = userValues.First().LookupValue, SPRoleType = SPRoleType, SPRoleDefinition = SPRoleDefinition
            };
        }

        public SecurityPermission[] GetPermissions(SecurityContext context)
        {
            var userValues = this.GetUserValuesList(context);
            // The list is never null here, so an empty collection gives an empty array, and
            // SecurityPolicyRecord skips both null and empty results. For example, values for two
            // users give an array of two permissions with the same role.
            return userValues == null ? null : userValues
                .Select(
                    userValue => new SecurityPermission
                    {
                        PrincipalName = userValue.LookupValue,
                        SPRoleType = SPRoleType,
                        SPRoleDefinition = SPRoleDefinition

                    })
                .ToArray();
        }

        private List<SPFieldUserValue> GetUserValuesList(SecurityContext context)
        {
            var userValues = new List<SPFieldUserValue>();
            if (PrincipalFunc != null)
            {
                var userValueCollection = this.PrincipalFunc(context);
                this.AddUserValuesToList(userValueCollection, userValues);
            }
            return userValues;
        }

        /// <summary>
        /// Copies the collection into the list; a null collection adds nothing.
        /// </summary>
        private void AddUserValuesToList(SPFieldUserValueCollection userValueCollection, List<SPFieldUserValue> userValues)
        {
            if(userValueCollection != null)
            {
                foreach (SPFieldUserValue userValue in userValueCollection)
                {
                    userValues.Add(userValue);
                }
            }
        }
    }
}
