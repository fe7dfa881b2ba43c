/*
 * Handles events for vehicle bookings. Before an add or update, it cancels the change when the
 * repository finds other bookings for the same car in the chosen period, and lists them in the
 * error text. After an add or update, it copies the car lookup's display text into Location. That
 * save runs with events disabled so that it does not start the receiver again.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.SharePoint;
using DALTEDOR.Typical.Repository;
using DALTEDOR.SharePoint.Interoperation;
using System.Web;

namespace DALTEDOR.Typical.BL.Reserving
{
    public class CarEventReceiver : SPItemEventReceiver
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
            var machinesRepository = rep.ReservationsAutoModule.MachinesRepository;
            // Builds the typed entity from the item. Nothing is saved when there is no entity or
            // no car is selected.
            var machinesEntity = machinesRepository.Create(web, properties.ListItem);
            if (machinesEntity != null && machinesEntity.Car != null)
            {
                machinesEntity.Location = machinesEntity.Car.LookupValue;
                // Without this scope, Update would raise ItemUpdated again and call SetLocation
                // without end.
                using (new DisabledItemEventsScope())
                {
                    machinesRepository.Update(machinesEntity, web, false);
                }
            }
        }

        public override void ItemAdding(SPItemEventProperties properties)
        {
            base.ItemAdding(properties);
            CarReservating(properties);
        }

        public override void ItemUpdating(SPItemEventProperties properties)
        {
            base.ItemUpdating(properties);
            CarReservating(properties);
        }

        private void CarReservating(SPItemEventProperties properties)
        {
            var web = properties.Web;
            var rep = new DALTEDORTypicalRepositoryFactory();
            var machinesRepository = rep.ReservationsAutoModule.MachinesRepository;

            // The Car value must be present and parse as an integer lookup id; otherwise this
            // throws instead of cancelling with a message.
            int selectCarId = int.Parse(properties.AfterProperties["Car"].ToString());
            DateTime since;
            // If parsing fails, since stays DateTime.MinValue, and the same holds for till below.
            DateTime.TryParse(properties.AfterProperties["EventDate"].ToString(), out since);
            DateTime till;
            DateTime.TryParse(properties.AfterProperties["EndDate"].ToString(), out till);

            // The booking being edited is not a conflict with itself; on an add ListItemId is 0.
            var machinesEnties = machinesRepository.GetMachinesEventByMachinesAndDateTime(properties.Web, selectCarId, since, till)
                .Where(e => e.ID != properties.ListItemId).ToArray();
            // Any other booking found blocks the save; the check does not look at how much the
            // bookings overlap.
            if (machinesEnties != null && machinesEnties.Length > 0)
            {
                properties.Cancel = true;
                StringBuilder sb = new StringBuilder();
                sb.Append("Выбранная машина недоступна в данное время:\n");
                foreach (var item in machinesEnties)
                {
                    // Adds one tab-indented "start-end" line for each conflicting booking.
                    sb.Append("\t").Append(item.EventDate).Append("-").Append(item.EndDate).Append("\n");
                }
                properties.ErrorMessage = sb.ToString();
            }
        }
    }
}
