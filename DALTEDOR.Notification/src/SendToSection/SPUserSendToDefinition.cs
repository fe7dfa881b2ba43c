/*
 * Turns user-field values into a de-duplicated set of SharePoint principals. A value carrying a
 * User yields that user; a value without one is looked up as a site group on SecurityWeb, which is
 * returned as a group when UseGroup is true or expanded to its member users otherwise.
 */
using Microsoft.SharePoint;
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.Core;
namespace DALTEDOR.Notification.SendToSection
{
    public class SPUserSendToDefinition : BaseSendToDefinition
    {
        protected HashSet<SPPrincipal> ExtractPrincipals(NotificationContext context, IEnumerable<SPFieldUserValue> userValueCurrentCollection)
        {
            // Null input returns null rather than an empty set; callers check for it.
            if (userValueCurrentCollection == null) return null;

            var pGroups = userValueCurrentCollection.SelectMany(userValue => GetGroupsFromUserValue(context, userValue));
            var pUsers = userValueCurrentCollection.SelectMany(userValue => GetUsersFromUserValue(context, userValue));

            // Principals are equal when their IDs match; users are added before groups, so on a
            // shared ID the user instance is kept.
            var comp = new CustomizedComparer<SPPrincipal>((u1, u2) => u1.ID == u2.ID, u => u.ID);
            var pSet = new HashSet<SPPrincipal>(pUsers, comp);
            pSet.UnionWith(pGroups);
            return pSet;
        }

        protected IEnumerable<SPPrincipal> GetGroupsFromUserValue(NotificationContext context, SPFieldUserValue userValue)
        {
            if (userValue != null && userValue.User == null && UseGroup(context))
            {
                yield return context.SecurityWeb.SiteGroups.GetByID(userValue.LookupId);
            }
        }

        protected IEnumerable<SPPrincipal> GetUsersFromUserValue(NotificationContext context, SPFieldUserValue userValue)
        {
            if (userValue != null)
            {
                if (userValue.User != null) yield return userValue.User;
                else if(!UseGroup(context))
                {
                    var group = context.SecurityWeb.SiteGroups.GetByID(userValue.LookupId);
                    foreach (SPUser user in group.Users)
                        yield return user;
                }
            }
        }
    }
}
