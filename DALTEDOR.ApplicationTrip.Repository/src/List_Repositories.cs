/*
 * Empty typed repository classes; all behaviour is inherited from BaseEntityRepository with the
 * entity type filled in.
 */
using DALTEDOR.Repository.Repository;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.ApplicationTrip.Repository

{

	
	/// <summary>
	/// The module sets ListItemAccessor on these when building them.
	/// </summary>
	public class ApplicationTripTrip_TargetRepository : BaseEntityRepository<ApplicationTripTrip_TargetEntity>
    {
	}
	
	
	public class ApplicationTripTransport_TypeRepository : BaseEntityRepository<ApplicationTripTransport_TypeEntity>
    {
	}
	
	
	public class ApplicationTripApplication_TripsRepository : BaseEntityRepository<ApplicationTripApplication_TripsEntity>
    {
	}
	
}
