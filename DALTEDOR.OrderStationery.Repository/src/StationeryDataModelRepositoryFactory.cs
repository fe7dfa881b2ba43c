/*
 * Picks the repository for a SharePoint list by comparing the list's title with the list name set
 * on each repository that StationeryModule builds.
 */
using System;
using DALTEDOR.Repository.Repository;
using Microsoft.SharePoint;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationeryDataModelRepositoryFactory : IRepositoryFactory
    {
        public StationeryModule StationeryModule { get; private set; }

        public StationeryDataModelRepositoryFactory()
        {
            StationeryModule = new StationeryModule();
        }

        /// <summary>
        /// The four checks run in fixed order, and the first exact, case-sensitive title match
        /// wins. Each StationeryModule property read builds a new repository, so the instance
        /// returned is not the one whose name was compared.
        /// </summary>
        public IBaseEntityRepository GetRepository(SPList list)
        {
            if (list.Title == StationeryModule.SectionsRepository.ListItemAccessor.ListName)
                return StationeryModule.SectionsRepository;

            if (list.Title == StationeryModule.OrdersElementsRepository.ListItemAccessor.ListName)
                return StationeryModule.OrdersElementsRepository;

            if (list.Title == StationeryModule.OrdersRepository.ListItemAccessor.ListName)
                return StationeryModule.OrdersRepository;

            if (list.Title == StationeryModule.CatalogRepository.ListItemAccessor.ListName)
                return StationeryModule.CatalogRepository;

            // A list whose title matches none of the four configured names ends here.
            throw new ApplicationException("Невозможно найти репозиторий");
        }
    }
}
