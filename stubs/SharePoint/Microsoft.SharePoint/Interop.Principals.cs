// Stand-in for the members of Microsoft.SharePoint's principals, user and group collections, role assignment
// collections, user field values and item event properties that the service layers (DALTEDOR.AB.Common.SP10, DALTEDOR.SharePoint.Interoperation) read.
using System;
using System.Collections.Generic;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public abstract partial class SPPrincipal
    {
        /// <summary>A group's login name is its name.</summary>
        public virtual string LoginName => Name;
    }

    public partial class SPUser
    {
        private readonly SPSite site;

        public SPGroupCollection Groups => new SPGroupCollection(site, g => g.Members.Contains(data.Id));
        public string Email => data.Email;
        public bool IsSiteAdmin => data.IsSiteAdmin;
        /// <summary>The stand-in farm has no add-in (app) principals.</summary>
        public bool IsApplicationPrincipal => false;
    }

    public partial class SPGroup
    {
        private readonly SPSite site;

        public SPUserCollection Users => new SPUserCollection(site, u => data.Members.Contains(u.Id));

        public void AddUser(SPUser user)
        {
            if (!data.Members.Contains(user.ID)) data.Members.Add(user.ID);
        }

        public void RemoveUser(SPUser user) => data.Members.Remove(user.ID);

        /// <summary>Groups are written through to the content store as they change.</summary>
        public void Update()
        {
        }
    }

    public partial class SPUserCollection
    {
        public int Count => Data.Count;

        public SPUser GetByID(int id)
        {
            var data = Data.FirstOrDefault(u => u.Id == id);
            if (data == null) throw new SPException("User cannot be found.");
            return new SPUser(site, data);
        }

        public SPUser GetByEmail(string emailAddress)
        {
            var data = Data.FirstOrDefault(u => string.Equals(u.Email, emailAddress, StringComparison.OrdinalIgnoreCase));
            if (data == null) throw new SPException("User cannot be found.");
            return new SPUser(site, data);
        }
    }

    public partial class SPGroupCollection
    {
        private readonly Func<GroupData, bool> filter = g => true;

        internal SPGroupCollection(SPSite site, Func<GroupData, bool> filter)
            : this(site)
        {
            this.filter = filter;
        }

        public int Count => site.Data.Groups.Count(filter);

        public SPGroup GetByID(int id) => new SPGroup(site, site.Data.Groups.First(g => g.Id == id));

        public SPGroup GetByName(string name) => this[name];

        public void Remove(string name)
        {
            var group = this[name];
            site.Data.Groups.RemoveAll(g => g.Id == group.ID);
        }

        /// <summary>The groups with the given names (those that exist).</summary>
        public SPGroupCollection GetCollection(string[] names)
            => new SPGroupCollection(site, g => filter(g) && names.Contains(g.Name, StringComparer.OrdinalIgnoreCase));
    }

    public partial class SPRoleAssignmentCollection
    {
        public int Count => Data.Count;

        public SPRoleAssignment this[int index] => this.Cast<SPRoleAssignment>().ElementAt(index);

        public void Remove(int index)
        {
            if (!owner.HasUniqueRoleAssignments)
                throw new SPException("This operation is not allowed on an object that inherits permissions.");
            Data.RemoveAt(index);
        }

        public void Remove(SPPrincipal principal)
        {
            if (!owner.HasUniqueRoleAssignments)
                throw new SPException("This operation is not allowed on an object that inherits permissions.");
            Data.RemoveAll(a => a.PrincipalId == principal.ID);
        }

        public SPRoleAssignment GetAssignmentByPrincipal(SPPrincipal principal)
            => this.Cast<SPRoleAssignment>().FirstOrDefault(a => a.Member.ID == principal.ID) ?? throw new ArgumentException("Value does not fall within the expected range.");
    }

    public partial class SPFieldUserValue
    {
        private readonly SPWeb web;

        /// <summary>The user of the site the value names (null for a group or a removed user).</summary>
        public SPUser User => web.Site.GetPrincipal(LookupId) as SPUser;
    }

    public partial class SPItemEventProperties
    {
        /// <summary>The user whose change fires the event (set by whoever fires it; the site's owner by default).</summary>
        public int CurrentUserId { get; set; } = 1;

        public string UserLoginName => Web.SiteUsers.GetByID(CurrentUserId).LoginName;
    }
}
