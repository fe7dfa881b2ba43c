// Stand-in for Microsoft.SharePoint.SPRoleAssignment, SPRoleAssignmentCollection and
// SPRoleDefinitionBindingCollection: which principal holds which role definitions on an object.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public class SPRoleAssignment
    {
        public SPRoleAssignment(SPPrincipal principal)
        {
            Member = principal;
            RoleDefinitionBindings = new SPRoleDefinitionBindingCollection();
        }

        public SPPrincipal Member { get; }

        public SPRoleDefinitionBindingCollection RoleDefinitionBindings { get; }
    }

    public class SPRoleDefinitionBindingCollection : IEnumerable
    {
        private readonly List<SPRoleDefinition> definitions = new List<SPRoleDefinition>();

        public void Add(SPRoleDefinition roleDefinition)
        {
            if (!Contains(roleDefinition)) definitions.Add(roleDefinition);
        }

        public bool Contains(SPRoleDefinition roleDefinition) => definitions.Any(d => d.Name == roleDefinition.Name);

        public IEnumerator GetEnumerator() => definitions.GetEnumerator();
    }

    public partial class SPRoleAssignmentCollection : IEnumerable
    {
        private readonly SPSecurableObject owner;

        internal SPRoleAssignmentCollection(SPSecurableObject owner)
        {
            this.owner = owner;
        }

        private List<RoleAssignmentData> Data => owner.FirstUniqueAncestor.SecurableData.RoleAssignments;

        public void Add(SPRoleAssignment roleAssignment)
        {
            if (!owner.HasUniqueRoleAssignments)
                throw new SPException("This operation is not allowed on an object that inherits permissions.");
            var definitions = owner.SecurityWeb.RoleDefinitions;
            var data = Data.FirstOrDefault(a => a.PrincipalId == roleAssignment.Member.ID);
            if (data == null)
                Data.Add(data = new RoleAssignmentData { PrincipalId = roleAssignment.Member.ID });
            foreach (SPRoleDefinition binding in roleAssignment.RoleDefinitionBindings)
            {
                var id = definitions[binding.Name].Id;
                if (!data.RoleDefinitionIds.Contains(id)) data.RoleDefinitionIds.Add(id);
            }
        }

        public IEnumerator GetEnumerator()
        {
            var web = owner.FirstUniqueAncestor.SecurityWeb;
            var definitions = web.RoleDefinitions.Cast<SPRoleDefinition>().ToList();
            foreach (var data in Data.ToList())
            {
                var assignment = new SPRoleAssignment(web.Site.GetPrincipal(data.PrincipalId));
                foreach (var id in data.RoleDefinitionIds)
                    assignment.RoleDefinitionBindings.Add(definitions.First(d => d.Id == id));
                yield return assignment;
            }
        }
    }
}
