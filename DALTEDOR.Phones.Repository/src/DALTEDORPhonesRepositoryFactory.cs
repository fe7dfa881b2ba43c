/*
 * Maps a SharePoint list to the repository that serves it. The constructor creates one
 * PhonesModule and one LeavesModule. GetRepository compares the list's title with the list name
 * each module configures, in a fixed order, and returns the first repository that matches.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.Phones.SharePointDataModel;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Phones.Repository
{
    public class DALTEDORPhonesRepositoryFactory : IRepositoryFactory
    {
        public PhonesModule PhonesModule { get; private set; }

        public LeavesModule LeavesModule { get; private set; } 

        public DALTEDORPhonesRepositoryFactory()
            : base()
        {
            PhonesModule = new PhonesModule();
            LeavesModule = new LeavesModule();
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so renaming a list in SharePoint makes it
        /// unmatched. Each check reads a module property, which builds a new repository and
        /// accessor, so up to four are built per call. A list with no match throws
        /// ApplicationException, and a null list throws NullReferenceException.
        /// </summary>
        public IBaseEntityRepository GetRepository(SPList list)
        {
            if (list.Title == PhonesModule.PhonesRepository.ListItemAccessor.ListName) return PhonesModule.PhonesRepository;
            if (list.Title == PhonesModule.DepartmentsRepository.ListItemAccessor.ListName) return PhonesModule.DepartmentsRepository;
            if (list.Title == PhonesModule.OfficePlansRepository.ListItemAccessor.ListName) return PhonesModule.OfficePlansRepository;
            if (list.Title == LeavesModule.EmployeeLeavesRepository.ListItemAccessor.ListName) return LeavesModule.EmployeeLeavesRepository;
            throw new ApplicationException("Невозможно найти репозиторий");        
        }
    }    
}
