/*
 * Resolves a fixed Addressee string through the context's PrincipalService: first as a user email,
 * then as a site-collection group name, which is either returned whole or expanded to its members
 * depending on UseGroup.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.Notification.SendToSection
{
    public class PrincipalSendToDefinition : BaseSendToDefinition, ISendToDefinition
    {
         public string Addressee { get; set; }

        public IEnumerable<NotificationSendTo> GetAddressee(NotificationContext context)
        {
            // These lookups run lazily, on first enumeration.
            var user = context.PrincipalService.FindUserByEmail(context.Web, Addressee);
            if (user == null)
            {
                // If no group by that name exists either, enumeration throws ApplicationException
                // with Addressee in its message, after nothing has been yielded.
                if (context.PrincipalService.GroupExistsInSiteCollection(context.Web, Addressee))
                {
                    if (UseGroup(context))
                    {
                        var group = context.PrincipalService.FindGroupByName(context.Web, Addressee);
                        yield return new NotificationSendTo(group, this.Async);
                    }
                    else
                    {
                        var groupUsers = context.PrincipalService.GetUsersInGroup(context.Web, Addressee);
                        foreach (SPUser addressee in groupUsers)
                            yield return new NotificationSendTo(addressee, this.Async);
                    }
                }
                else throw new ApplicationException("Не определен адресат: " + Addressee);
            }
            else
                yield return new NotificationSendTo(user, this.Async);
            
        }
   }
}
