/*
 * Picks the repository for a SharePoint list by comparing the list's title with the list name each
 * module repository carries, trying trip targets, then transport types, then trip applications.
 */
using DALTEDOR.Repository.Repository;
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.ApplicationTrip.Repository
{
    public class ApplicationTripDataModelRepositoryFactory : IRepositoryFactory
    {
        public ApplicationTripModule ApplicationTripModule { get; private set; }
        public ApplicationTripDataModelRepositoryFactory()
        {
            ApplicationTripModule = new ApplicationTripModule();
        }

        public IBaseEntityRepository GetRepository(SPList list)
        {

			// The == comparison is exact and case-sensitive. Each ListName read builds a new
			// repository through the module's getters. A title matching none of the three throws
			// ApplicationException.
			if (list.Title == ApplicationTripModule.Trip_TargetRepository.ListItemAccessor.ListName) 
			    return ApplicationTripModule.Trip_TargetRepository;
			else if (list.Title == ApplicationTripModule.Transport_TypeRepository.ListItemAccessor.ListName) 
			    return ApplicationTripModule.Transport_TypeRepository;
			else if (list.Title == ApplicationTripModule.Application_TripsRepository.ListItemAccessor.ListName) 
			    return ApplicationTripModule.Application_TripsRepository;
			else throw new ApplicationException("Невозможно найти репозиторий");
        }
    }
}
