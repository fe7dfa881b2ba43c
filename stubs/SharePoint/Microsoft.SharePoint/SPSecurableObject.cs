// Stand-in for Microsoft.SharePoint.SPSecurableObject: role assignments that a web, list or item either
// inherits from its parent or holds itself.
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public abstract class SPSecurableObject
    {
        internal abstract SecurableData SecurableData { get; }

        /// <summary>The object this one inherits from (null for a root web).</summary>
        internal abstract SPSecurableObject ParentSecurableObject { get; }

        /// <summary>The web whose site and role definitions the assignments refer to.</summary>
        internal abstract SPWeb SecurityWeb { get; }

        public virtual bool HasUniqueRoleAssignments => ParentSecurableObject == null || SecurableData.HasUniqueRoleAssignments;

        /// <summary>The first object up the chain (this one included) that holds its own assignments.</summary>
        internal SPSecurableObject FirstUniqueAncestor => HasUniqueRoleAssignments ? this : ParentSecurableObject.FirstUniqueAncestor;

        public virtual SPRoleAssignmentCollection RoleAssignments => new SPRoleAssignmentCollection(this);

        public virtual void BreakRoleInheritance(bool copyRoleAssignments)
        {
            if (HasUniqueRoleAssignments) return;
            var inherited = ParentSecurableObject.FirstUniqueAncestor.SecurableData.RoleAssignments;
            SecurableData.RoleAssignments = copyRoleAssignments
                ? inherited.Select(a => new RoleAssignmentData { PrincipalId = a.PrincipalId, RoleDefinitionIds = a.RoleDefinitionIds.ToList() }).ToList()
                : new System.Collections.Generic.List<RoleAssignmentData>();
            SecurableData.HasUniqueRoleAssignments = true;
        }

        public virtual void ResetRoleInheritance()
        {
            if (ParentSecurableObject == null)
                throw new SPException("This operation is not allowed on the root web.");
            SecurableData.HasUniqueRoleAssignments = false;
            SecurableData.RoleAssignments.Clear();
        }
    }
}
