/*
 * Entity classes, one for each mapped list, whose property names match the mapping names in the
 * module, so each list field lines up with a property.
 */
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.ApplicationTrip.Repository

{
	
	
	public class ApplicationTripTrip_TargetEntity : BaseEntity
	{
		public string Title {get; set;}
	}
	
	
	public class ApplicationTripTransport_TypeEntity : BaseEntity
	{
		public string Title {get; set;}
	}
	
	
	public class ApplicationTripApplication_TripsEntity : BaseEntity
	{
		public string Title {get; set;}
		public string Dispatch_Organization {get; set;}
		/// <summary>
		/// Target, Trip_Employees and Transport_Type are SharePoint lookup value collections, so
		/// each can hold several referenced items.
		/// </summary>
		public SPFieldLookupValueCollection Target {get; set;}
		public string Target_Description {get; set;}
		public string OrganizationFullName {get; set;}
		public string Trip_City {get; set;}
		public string Additional_Info {get; set;}
		public SPFieldLookupValueCollection Trip_Employees {get; set;}
		/// <summary>
		/// The date properties are non-nullable DateTime, so an entity can't hold null for them. An
		/// unset one reads as DateTime.MinValue.
		/// </summary>
		public System.DateTime Start_Date {get; set;}
		public System.DateTime End_Date {get; set;}
		public string Hotel_Booking {get; set;}
		public string Hotel_Name {get; set;}
		public string Buy_Ticket {get; set;}
		public SPFieldLookupValueCollection Transport_Type {get; set;}
		public string Departure_Station {get; set;}
		public System.DateTime Departure_Date {get; set;}
		public string Departure_Additional_Info {get; set;}
		public string Arrival_Station {get; set;}
		public System.DateTime Arrival_Date {get; set;}
		public string Arrival_Additional_Info {get; set;}
		public string Status {get; set;}
		/// <summary>
		/// Author and Editor hold SharePoint user values rather than plain strings.
		/// </summary>
		public SPFieldUserValue Author {get; set;}
		public SPFieldUserValue Editor {get; set;}
		public System.DateTime Created {get; set;}
	}
	
}
