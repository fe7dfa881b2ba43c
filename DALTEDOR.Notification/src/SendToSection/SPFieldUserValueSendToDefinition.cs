/*
 * Single-value counterpart of the collection definition: takes one user/group field value from the
 * current entity and, when present, the previous entity, and expands both through
 * ExtractPrincipals.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALTEDOR.Notification.SendToSection
{
    public class SPFieldUserValueSendToDefinition<T> : SPUserSendToDefinition, ISendToDefinition
        where T : BaseEntity
    {
        public Func<T, SPFieldUserValue> AddresseeUserFunc { get; set; }

        public IEnumerable<NotificationSendTo> GetAddressee(NotificationContext context)
        {
            var currentEntity = (T)context.CurrentEntity;
            var previousEntity = (T)context.PreviousEntity;

            var currentUserValue = AddresseeUserFunc(currentEntity);

            // A null field value still forms a one-element array; the null is skipped later during
            // group and user extraction.
            IEnumerable<SPFieldUserValue> userValueCurrentCollection = new SPFieldUserValue[] { currentUserValue };
            if (previousEntity != null)
            {
                var userValuePreviousCollection = new SPFieldUserValue[]{ AddresseeUserFunc(previousEntity)} ;
                if (userValuePreviousCollection != null)
                    userValueCurrentCollection = userValueCurrentCollection.Union(userValuePreviousCollection);
            }

            // Duplicates, such as an unchanged value in both entities, collapse in the ID-keyed
            // set built by ExtractPrincipals.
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
