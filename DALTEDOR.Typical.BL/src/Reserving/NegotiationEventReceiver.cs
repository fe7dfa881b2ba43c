/*
 * After a meeting-room booking is added or updated, copies the selected room lookup's display text
 * into Location. The save runs inside a disabled-events scope, so it does not start ItemUpdated
 * again.
 */
using Microsoft.SharePoint;
using DALTEDOR.Typical.Repository;
using DALTEDOR.SharePoint.Interoperation;
using System.Web;

namespace DALTEDOR.Typical.BL.Reserving
{
    public class NegotiationEventReceiver : SPItemEventReceiver
    {
        public override void ItemAdded(SPItemEventProperties properties)
        {
            base.ItemAdded(properties);
            SetLocation(properties);
        }
        
        public override void ItemUpdated(SPItemEventProperties properties)
        {
            base.ItemUpdated(properties);
            SetLocation(properties);
        }

        private void SetLocation(SPItemEventProperties properties)
        {
            var web = properties.Web;
            var rep = new DALTEDORTypicalRepositoryFactory();
            var negotiationRepository = rep.ReservationsModule.NegotiationRepository;            
            var negotiationEntity = negotiationRepository.Create(web, properties.ListItem);
            if (negotiationEntity != null && negotiationEntity.Negotiation != null)
            {
                negotiationEntity.Location = negotiationEntity.Negotiation.LookupValue;
                // Keeps the Update from raising ItemUpdated and calling SetLocation again in a
                // loop.
                using (new DisabledItemEventsScope())
                {
                    negotiationRepository.Update(negotiationEntity, web, false);
                }
            }
        }
    }
}
