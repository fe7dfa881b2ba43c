// Stand-in for Microsoft.SharePoint.SPMember, SPPrincipal, SPUser, SPGroup and their collections:
// the users and groups of a site collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public abstract class SPMember
    {
        public abstract int ID { get; }
    }

    public abstract partial class SPPrincipal : SPMember
    {
        public abstract string Name { get; }
    }

    public partial class SPUser : SPPrincipal
    {
        private readonly UserData data;

        internal SPUser(SPSite site, UserData data)
        {
            this.site = site;
            this.data = data;
        }

        public override int ID => data.Id;

        public override string Name => data.Name;

        public override string LoginName => data.LoginName;
    }

    public partial class SPGroup : SPPrincipal
    {
        private readonly GroupData data;

        internal SPGroup(SPSite site, GroupData data)
        {
            this.site = site;
            this.data = data;
        }

        public override int ID => data.Id;

        public override string Name => data.Name;
    }

    public partial class SPUserCollection : IEnumerable
    {
        private readonly SPSite site;
        private readonly Func<UserData, bool> filter;

        internal SPUserCollection(SPSite site, Func<UserData, bool> filter)
        {
            this.site = site;
            this.filter = filter;
        }

        private List<UserData> Data => site.Data.Users.Where(filter).ToList();

        public SPUser this[int index] => new SPUser(site, Data[index]);

        public SPUser this[string loginName]
        {
            get
            {
                var data = Data.FirstOrDefault(u => string.Equals(u.LoginName, loginName, StringComparison.OrdinalIgnoreCase));
                if (data == null) throw new SPException("User cannot be found.");
                return new SPUser(site, data);
            }
        }

        public IEnumerator GetEnumerator() => Data.Select(u => new SPUser(site, u)).ToList().GetEnumerator();
    }

    public partial class SPGroupCollection : IEnumerable
    {
        private readonly SPSite site;

        internal SPGroupCollection(SPSite site)
        {
            this.site = site;
        }

        public SPGroup this[string name]
        {
            get
            {
                var data = site.Data.Groups.FirstOrDefault(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
                if (data == null) throw new SPException("Group cannot be found.");
                return new SPGroup(site, data);
            }
        }

        public void Add(string name, SPMember owner, SPUser defaultUser, string description)
        {
            if (site.Data.Groups.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase))
                || site.Data.Users.Any(u => string.Equals(u.LoginName, name, StringComparison.OrdinalIgnoreCase)))
                throw new SPException("The specified name is already in use.");
            var group = new GroupData { Id = site.Data.NextPrincipalId++, Name = name, Description = description, OwnerId = owner.ID };
            if (defaultUser != null) group.Members.Add(defaultUser.ID);
            site.Data.Groups.Add(group);
        }

        public IEnumerator GetEnumerator() => site.Data.Groups.Where(filter).Select(g => new SPGroup(site, g)).ToList().GetEnumerator();
    }
}
