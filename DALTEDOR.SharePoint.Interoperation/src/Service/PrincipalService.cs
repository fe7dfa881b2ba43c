/*
 * Looks up users and groups of the site collection behind an SPWeb. Users are found by e-mail
 * through SharePoint principal resolution, and groups by name with case-insensitive matching. A
 * shared Instance is provided; the class holds no state.
 */
namespace DALTEDOR.SharePoint.Interoperation.Service
{
    using System;
    using System.Linq;

    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;

    public class PrincipalService
    {
        public static readonly PrincipalService Instance = new PrincipalService();

        public SPUser FindUserByEmail(SPWeb web, string email)
        {
            // The final true argument treats the input as an e-mail address only, and resolution
            // searches all principal sources.
            var user = SPUtility.ResolvePrincipal(
                web,
                email,
                SPPrincipalType.User, SPPrincipalSource.All,
                null,
                true);

            if (user != null)
            {
                // The resolved principal is matched against site users by login, ignoring case. A
                // principal that resolves but is not a site user yields null.
                var suser = web.SiteUsers.OfType<SPUser>().FirstOrDefault(u => u.LoginName.Equals(user.LoginName, StringComparison.InvariantCultureIgnoreCase));
                return suser;
            }

            return null;
        }

        public SPUserCollection GetUsersInGroup(SPWeb web, string groupName)
        {
            var group = web.SiteGroups.GetByName(groupName);
            return group.Users;
        }

        public bool GroupExistsInSiteCollection(SPWeb web, string groupName)
        {
            return web.SiteGroups.OfType<SPGroup>().Any(g => g.Name.Equals(groupName, StringComparison.InvariantCultureIgnoreCase));
        }

        public SPGroup FindGroupByName(SPWeb web, string groupName)
        {
            // SingleOrDefault throws if two groups match when case is ignored, and returns null
            // when none match.
            return web.SiteGroups.OfType<SPGroup>().SingleOrDefault(g => g.Name.Equals(groupName, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
