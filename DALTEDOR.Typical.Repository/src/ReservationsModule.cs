/*
 * Builds repositories for meeting room data: one for the list of rooms and one for room bookings.
 * Each read of either property creates a new repository with its own typed accessor, field mapper
 * and list name. Nothing is cached, and the two repositories share no objects.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class ReservationsModule
    {
        public ReservationsListNegotiationsRepository ListNegotiationsRepository
        {
            get
            {
                var repository = new ReservationsListNegotiationsRepository();
                var itemAccessor = new ListItemAccessor<ReservationsListNegotiationsEntity>();
                // The rooms list maps only ID, Title and Description, with ID alone passing true.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("Title", "Title", false),
                            new FieldToEntityPropertyMapping("Description", "Description", false),
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "Переговорные";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }

        public ReservationsNegotiationRepository NegotiationRepository
        {
            get
            {
                var repository = new ReservationsNegotiationRepository();
                var itemAccessor = new ListItemAccessor<ReservationsNegotiationEntity>();
                // EventDate, EndDate and Location are SharePoint calendar field names, mapped here
                // under the same property names along with Negotiation. ID again passes true as
                // the third argument.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("EventDate", "EventDate", false),
                            new FieldToEntityPropertyMapping("EndDate", "EndDate", false),
                            new FieldToEntityPropertyMapping("Location", "Location", false),
                            new FieldToEntityPropertyMapping("Negotiation", "Negotiation", false),
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                // The booking accessor is bound to this name only.
                itemAccessor.ListName = "Бронирование переговорных";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }
    }
}
