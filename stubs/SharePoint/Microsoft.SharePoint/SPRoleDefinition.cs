// Stand-in for Microsoft.SharePoint.SPRoleDefinition, SPRoleDefinitionCollection and SPRoleType: the permission
// levels of a web, inherited from the parent web until the web breaks the inheritance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public enum SPRoleType
    {
        None = 0,
        Guest = 1,
        Reader = 2,
        Contributor = 3,
        WebDesigner = 4,
        Administrator = 5,
        Editor = 6
    }

    public class SPRoleDefinition
    {
        public SPRoleDefinition()
        {
        }

        internal SPRoleDefinition(RoleDefinitionData data)
        {
            Id = data.Id;
            Name = data.Name;
        }

        public int Id { get; }

        public string Name { get; set; }
    }

    public class SPRoleDefinitionCollection : IEnumerable
    {
        private readonly SPWeb web;

        internal SPRoleDefinitionCollection(SPWeb web)
        {
            this.web = web;
        }

        /// <summary>The web's own definitions, or those of the first parent that has its own.</summary>
        private List<RoleDefinitionData> Data
        {
            get
            {
                var w = web;
                while (w.Data.RoleDefinitions == null) w = w.Parent;
                return w.Data.RoleDefinitions;
            }
        }

        public SPRoleDefinition this[string name]
        {
            get
            {
                var data = Data.FirstOrDefault(d => d.Name == name);
                if (data == null) throw new SPException("Cannot find a role definition named " + name + ".");
                return new SPRoleDefinition(data);
            }
        }

        public SPRoleDefinition GetByType(SPRoleType roleType)
        {
            var data = Data.FirstOrDefault(d => d.RoleType == (int)roleType);
            if (data == null) throw new SPException("Cannot find a role definition of type " + roleType + ".");
            return new SPRoleDefinition(data);
        }

        public void Add(SPRoleDefinition role)
        {
            if (web.Data.RoleDefinitions == null)
                throw new SPException("You cannot add a role definition to a web that inherits role definitions.");
            if (Data.Any(d => d.Name == role.Name))
                throw new SPException("A role definition named " + role.Name + " already exists.");
            Data.Add(new RoleDefinitionData { Id = web.Site.Data.NextRoleDefinitionId++, Name = role.Name, RoleType = (int)SPRoleType.None });
        }

        /// <summary>Gives the web its own definitions (a copy of the parent's, or none) and its own role assignments.</summary>
        public void BreakInheritance(bool copyRoleDefinitions, bool keepRoleAssignments)
        {
            if (web.Data.RoleDefinitions != null) return;
            web.Data.RoleDefinitions = copyRoleDefinitions
                ? Data.Select(d => new RoleDefinitionData { Id = d.Id, Name = d.Name, RoleType = d.RoleType }).ToList()
                : new List<RoleDefinitionData>();
            web.BreakRoleInheritance(keepRoleAssignments);
        }

        public IEnumerator GetEnumerator() => Data.Select(d => new SPRoleDefinition(d)).ToList().GetEnumerator();

        internal static List<RoleDefinitionData> Defaults() => new List<RoleDefinitionData>
        {
            new RoleDefinitionData { Id = 1073741829, Name = "Full Control", RoleType = (int)SPRoleType.Administrator },
            new RoleDefinitionData { Id = 1073741828, Name = "Design", RoleType = (int)SPRoleType.WebDesigner },
            new RoleDefinitionData { Id = 1073741830, Name = "Edit", RoleType = (int)SPRoleType.Editor },
            new RoleDefinitionData { Id = 1073741827, Name = "Contribute", RoleType = (int)SPRoleType.Contributor },
            new RoleDefinitionData { Id = 1073741826, Name = "Read", RoleType = (int)SPRoleType.Reader },
            new RoleDefinitionData { Id = 1073741825, Name = "Limited Access", RoleType = (int)SPRoleType.Guest },
        };
    }
}
