/*
 * Collects recipients from a multi-value user/group field of the current entity, merged with the
 * same field of the previous entity when one exists, and expands them to principals via
 * ExtractPrincipals.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALTEDOR.Notification.SendToSection
{
    public class SPFieldUserValueCollectionSendToDefinition<T> : SPUserSendToDefinition, ISendToDefinition
        where T : BaseEntity
    {
        public Func<T, SPFieldUserValueCollection> AddresseeUserCollectionFunc { get; set; }

        public IEnumerable<NotificationSendTo> GetAddressee(NotificationContext context)
        {
            // Both context entities must be of type T; PreviousEntity may be null.
            var currentEntity = (T)context.CurrentEntity;
            var previousEntity = (T)context.PreviousEntity;

            IEnumerable<SPFieldUserValue> userValueCurrentCollection = AddresseeUserCollectionFunc(currentEntity);
            if (previousEntity != null)
            {
                var userValuePreviousCollection = AddresseeUserCollectionFunc(previousEntity);
                // Current and previous values are combined; if the current field is null the
                // previous one is used alone, and if both are null ExtractPrincipals returns null
                // and nothing is yielded.
                if (userValuePreviousCollection != null && userValueCurrentCollection != null)
                    userValueCurrentCollection = userValueCurrentCollection.Union(userValuePreviousCollection);
                else if (userValuePreviousCollection != null)
                    userValueCurrentCollection = userValuePreviousCollection;
            }

            var expandedPrincipalsSet = ExtractPrincipals(context, userValueCurrentCollection);
            if (expandedPrincipalsSet != null)
            {
                foreach (SPPrincipal principal in expandedPrincipalsSet)
                {
                    yield return new NotificationSendTo(principal, this.Async);
                }
            }
        }

    }
}
