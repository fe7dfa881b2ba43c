/*
 * Builds the three repositories of the trip-application module, each wired to a SharePoint list by
 * its list name and a field-to-property mapping table. Nothing is cached: every property read
 * returns a newly built repository with its own accessor and mapper, so changes made to one
 * returned instance never reach the next. The factory reads ListName through these same getters to
 * route a list to its repository, so the names set here must match the list titles exactly.
 */
using DALTEDOR.Repository.Repository;
using System.Collections.Generic;
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.ApplicationTrip.Repository
{
    public class ApplicationTripModule
    {
		/// <summary>
		/// Trip targets map only ID and Title. The third FieldToEntityPropertyMapping argument is
		/// true just for the ID mapping here and in the other two repositories. The list is named
		/// "Цели командировки".
		/// </summary>
		public ApplicationTripTrip_TargetRepository Trip_TargetRepository
		{
		   get {
		        // The mappings are collected in a List and turned into an array with ToArray,
		        // because the ListItemFieldMapper constructor is given an array.
		        return new ApplicationTripTrip_TargetRepository
		        {
					ListItemAccessor = new ListItemAccessor<ApplicationTripTrip_TargetEntity>
					{
						ListItemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
						{
							new FieldToEntityPropertyMapping("ID", "ID", true), 
							new FieldToEntityPropertyMapping("Title", "Title", false),
						}.ToArray()),
						ListName = "Цели командировки"
					},
				};
		   }
		}
		
		/// <summary>
		/// This getter has the same shape as the trip-target one. It maps only ID and Title and
		/// binds to the list "Виды транспорта".
		/// </summary>
		public ApplicationTripTransport_TypeRepository Transport_TypeRepository
		{
		   get {
		        return new ApplicationTripTransport_TypeRepository
		        {
					ListItemAccessor = new ListItemAccessor<ApplicationTripTransport_TypeEntity>
					{
						ListItemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
						{
							new FieldToEntityPropertyMapping("ID", "ID", true), 
							new FieldToEntityPropertyMapping("Title", "Title", false),
						}.ToArray()),
						ListName = "Виды транспорта"
					},
				};
		   }
		}
		
		/// <summary>
		/// Every property declared on the trip-application entity has one mapping, with the same
		/// name on both sides, in declaration order. The ID mapping comes first, giving 25 mappings
		/// for 24 properties, on the list "Заявки на командировки". Adding a property to the entity
		/// needs a matching line here, or no mapping exists for it.
		/// </summary>
		public ApplicationTripApplication_TripsRepository Application_TripsRepository
		{
		   get {
		        return new ApplicationTripApplication_TripsRepository
		        {
					ListItemAccessor = new ListItemAccessor<ApplicationTripApplication_TripsEntity>
					{
						ListItemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
						{
							new FieldToEntityPropertyMapping("ID", "ID", true), 
							new FieldToEntityPropertyMapping("Title", "Title", false),
							new FieldToEntityPropertyMapping("Dispatch_Organization", "Dispatch_Organization", false),
							new FieldToEntityPropertyMapping("Target", "Target", false),
							new FieldToEntityPropertyMapping("Target_Description", "Target_Description", false),
							new FieldToEntityPropertyMapping("OrganizationFullName", "OrganizationFullName", false),
							new FieldToEntityPropertyMapping("Trip_City", "Trip_City", false),
							new FieldToEntityPropertyMapping("Additional_Info", "Additional_Info", false),
							new FieldToEntityPropertyMapping("Trip_Employees", "Trip_Employees", false),
							new FieldToEntityPropertyMapping("Start_Date", "Start_Date", false),
							new FieldToEntityPropertyMapping("End_Date", "End_Date", false),
							new FieldToEntityPropertyMapping("Hotel_Booking", "Hotel_Booking", false),
							new FieldToEntityPropertyMapping("Hotel_Name", "Hotel_Name", false),
							new FieldToEntityPropertyMapping("Buy_Ticket", "Buy_Ticket", false),
							new FieldToEntityPropertyMapping("Transport_Type", "Transport_Type", false),
							new FieldToEntityPropertyMapping("Departure_Station", "Departure_Station", false),
							new FieldToEntityPropertyMapping("Departure_Date", "Departure_Date", false),
							new FieldToEntityPropertyMapping("Departure_Additional_Info", "Departure_Additional_Info", false),
							new FieldToEntityPropertyMapping("Arrival_Station", "Arrival_Station", false),
							new FieldToEntityPropertyMapping("Arrival_Date", "Arrival_Date", false),
							new FieldToEntityPropertyMapping("Arrival_Additional_Info", "Arrival_Additional_Info", false),
							new FieldToEntityPropertyMapping("Status", "Status", false),
							new FieldToEntityPropertyMapping("Author", "Author", false),
							new FieldToEntityPropertyMapping("Editor", "Editor", false),
							new FieldToEntityPropertyMapping("Created", "Created", false),
						}.ToArray()),
						ListName = "Заявки на командировки"
					},
				};
		   }
		}
    }
}
