// Stand-in for the request's user as SharePoint's object model sees it: SPWeb.IsCurrentUserMemberOfGroup and
// SPGroup.ContainsCurrentUser (over SPWeb.CurrentUser), SPUserCollection.Add (a user with the e-mail address the
// directory gives), and the users SharePoint stamps on a new item: Author and Editor (the current user).
// SharePointStandIn.CurrentUser.Login is who signed in (what a request's authentication sets; none: the site's first
// user).
using System;
using System.Linq;

namespace SharePointStandIn
{
    public static class CurrentUser
    {
        public static string Login
        {
            get { return Microsoft.SharePoint.SPContext.CurrentLogin; }
            set { Microsoft.SharePoint.SPContext.CurrentLogin = value; }
        }
    }
}

namespace Microsoft.SharePoint
{
    public partial class SPWeb
    {
        public bool IsCurrentUserMemberOfGroup(int groupId) => SiteGroups.GetByID(groupId).Users.Cast<SPUser>().Any(u => u.ID == CurrentUser.ID);
    }

    public partial class SPGroup
    {
        public bool ContainsCurrentUser => data.Members.Contains(site.RootWeb.CurrentUser.ID);
    }

    public partial class SPUserCollection
    {
        public void Add(string loginName, string email, string name, string notes)
        {
            if (site.Data.Users.Any(u => string.Equals(u.LoginName, loginName, StringComparison.OrdinalIgnoreCase))) return;
            site.Data.Users.Add(new SharePointStandIn.UserData { Id = site.Data.NextPrincipalId++, LoginName = loginName, Email = email, Name = name });
        }
    }

    public partial class SPListItem
    {
        private void ApplyCreationValues()
        {
            var user = ParentList.ParentWeb.CurrentUser;
            foreach (var name in new[] { "Author", "Editor" })
                if (this[name] == null) this[name] = user;
        }
    }
}
