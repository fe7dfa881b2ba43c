/*
 * Picks the repository for a SharePoint list by comparing the list's title with the list names
 * that AgreementModule sets on each repository's accessor. Every AgreementModule property builds a
 * new repository each time it is read, so each comparison builds one just to read its name, and
 * the matching one is built again when it is returned.
 */
using Microsoft.SharePoint;
using DALTEDOR.Repository.Repository;
using System;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementDataModelRepositoryFactory : IRepositoryFactory
    {
        public AgreementModule AgreementModule { get; private set; }

        public AgreementDataModelRepositoryFactory()
        {
            AgreementModule = new AgreementModule();
        }

        public IBaseEntityRepository GetRepository(SPList list)
        {
            // The comparison is an exact, case-sensitive string equality on Title. A list whose
            // title differs even in case falls through to the ApplicationException at the end.
            if (list.Title == AgreementModule.ProcessAgreementRepository.ListItemAccessor.ListName)
                return AgreementModule.ProcessAgreementRepository;

            else if (list.Title == AgreementModule.StagesAgreementRepository.ListItemAccessor.ListName)
                return AgreementModule.StagesAgreementRepository;

            else if (list.Title == AgreementModule.TaskAgreementRepository.ListItemAccessor.ListName)
                return AgreementModule.TaskAgreementRepository;

            else if (list.Title == AgreementModule.HistoryAgreementRepository.ListItemAccessor.ListName)
                return AgreementModule.HistoryAgreementRepository;

            else
                throw new ApplicationException("Невозможно найти репозиторий");
        }
    }
}
