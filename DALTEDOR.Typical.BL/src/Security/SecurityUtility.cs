/*
 * Static helpers that test whether a site group exists and grant or remove a principal's
 * permissions. Both mutating helpers give the object unique permissions before changing its
 * assignments, so the parent's permissions are never touched.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using System.Linq;

namespace DALTEDOR.Typical.BL.Security
{
    [Obsolete]
    public static class SecurityUtility
    {
        public static bool IsGroupExist(SPWeb web, string groupName)
        {
            // Compares against all site-collection groups with a case-insensitive name match.
            return web.SiteGroups.Cast<SPGroup>().Any(g => String.Compare(g.Name, groupName, true) == 0);
        }

        public static void RemoveGroupPermission(SPSecurableObject securableObject, SPPrincipal principal)
        {
            if (!securableObject.HasUniqueRoleAssignments)
                securableObject.BreakRoleInheritance(true);
            securableObject.RoleAssignments.Remove(principal);
        }

        /// <summary>
        /// When the object still inherits, copyRoleAssignment decides whether the inherited
        /// assignments are kept alongside the new one.
        /// </summary>
        public static void AssignPermission(SPSecurableObject securableObject, SPPrincipal principal, SPRoleDefinition roleDefinition, bool copyRoleAssignment)
        {
            SPRoleAssignment newRoleAssignment = new SPRoleAssignment(principal);
            newRoleAssignment.RoleDefinitionBindings.Add(roleDefinition);
            if (!securableObject.HasUniqueRoleAssignments)
                securableObject.BreakRoleInheritance(copyRoleAssignment);
            securableObject.RoleAssignments.Add(newRoleAssignment);
        }

    }
}
