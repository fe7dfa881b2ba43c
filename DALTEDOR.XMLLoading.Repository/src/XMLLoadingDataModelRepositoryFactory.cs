/*
 * Chooses which of the three XML-loading repositories serves a SharePoint list by matching the
 * list's title against each repository's configured list name, using an XMLLoadingModule built in
 * the constructor.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Repository;
using DALTEDOR.XMLLoading.Repository;

namespace DALTEDOR.XMLLoading.Repository
{
    public class XMLLoadingDataModelRepositoryFactory : IRepositoryFactory
    {
        public XMLLoadingModule XMLLoadingModule { get; private set; }
        public XMLLoadingDataModelRepositoryFactory()
        {
            XMLLoadingModule = new XMLLoadingModule();            
        }

        /// <summary>
        /// The title comparison is exact and case-sensitive. Every module property read builds a
        /// new repository, so the instance returned is not the one whose name was compared.
        /// </summary>
        public IBaseEntityRepository GetRepository(SPList list)
        {
            if (list.Title == XMLLoadingModule.Lists_SyncRepository.ListItemAccessor.ListName)
                return XMLLoadingModule.Lists_SyncRepository;
            if (list.Title == XMLLoadingModule.Fields_SyncRepository.ListItemAccessor.ListName)
                return XMLLoadingModule.Fields_SyncRepository;
            if (list.Title == XMLLoadingModule.Lists_Sync_HistoryRepository.ListItemAccessor.ListName)
                return XMLLoadingModule.Lists_Sync_HistoryRepository;

            throw new ApplicationException("Невозможно найти репозиторий");
        }
    }
}
