/*
 * Maps SharePoint list titles to typed repositories for registration cards, counters and
 * numeration templates. The factory holds one OfficeDocumentsModule and hands out its repositories
 * from GetRepository by comparing the incoming list's title with each repository's configured list
 * name. Every module property builds a fresh repository, accessor and field mapper on each read,
 * so callers never share accessor state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.OfficeDocuments.Repository
{
    public class DALTEDOROfficeDocumentsRepositoryFactory : IRepositoryFactory
    {
        public OfficeDocumentsModule OfficeDocumentsModule { get; private set; }

        public TaskPageModule TaskPageModule { get; private set; }

        public DALTEDOROfficeDocumentsRepositoryFactory()
        {
            OfficeDocumentsModule = new OfficeDocumentsModule();
            TaskPageModule = new TaskPageModule();
        }

        /// <summary>
        /// Checks the three repositories in a fixed order and returns the first whose ListName
        /// equals list.Title exactly, using case-sensitive string equality; a renamed or
        /// differently cased list falls through to the exception.
        /// </summary>
        public IBaseEntityRepository GetRepository(SPList list)
        {
            // Each comparison reads a module property, so resolving the third repository builds
            // and discards the first two repositories.
            if(list.Title == OfficeDocumentsModule.Office_documentsRepository.ListItemAccessor.ListName)
				return OfficeDocumentsModule.Office_documentsRepository;
            if(list.Title == OfficeDocumentsModule.CountersRepository.ListItemAccessor.ListName)
				return OfficeDocumentsModule.CountersRepository;
            if(list.Title == OfficeDocumentsModule.Numeration_templatesRepository.ListItemAccessor.ListName)
				return OfficeDocumentsModule.Numeration_templatesRepository;
            // Any list title other than the three configured names ends here; callers get no null
            // result.
            throw new ApplicationException("Невозможно найти репозиторий");
        }
    }

	public class OfficeDocumentsModule
    {
		/// <summary>
		/// Each read returns a new repository wired to a new accessor and mapper, so changes to one
		/// instance's accessor do not affect later reads.
		/// </summary>
		public OfficeDocumentsOffice_documentsRepository Office_documentsRepository
        {
            get
            {
                var repo = new OfficeDocumentsOffice_documentsRepository();
                var accessor = new ListItemAccessor<OfficeDocumentsOffice_documentsEntity>();
                var mappings = new List<FieldToEntityPropertyMapping>();
                // Only the ID mapping passes true as the third argument; the other fields pass
                // false, and every mapping pairs identical field and property names.
                mappings.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
                mappings.Add(new FieldToEntityPropertyMapping("DocNumber", "DocNumber", false));
                mappings.Add(new FieldToEntityPropertyMapping("RegistrationData", "RegistrationData", false));
                mappings.Add(new FieldToEntityPropertyMapping("ConnectDocs", "ConnectDocs", false));
                mappings.Add(new FieldToEntityPropertyMapping("FolderPath", "FolderPath", false));
                var mapper = new ListItemFieldMapper(mappings.ToArray());
                accessor.ListItemFieldMapper = mapper;
                // GetRepository compares this name with the SharePoint list title, so the two must
                // stay identical.
                accessor.ListName = "Регистрационные карточки";
                repo.ListItemAccessor = accessor;
                return repo;
            }
        }

		public OfficeDocumentsCountersRepository CountersRepository
        {
            get
            {
                var repo = new OfficeDocumentsCountersRepository();
                var accessor = new ListItemAccessor<OfficeDocumentsCountersEntity>();
                var mappings = new List<FieldToEntityPropertyMapping>();
                mappings.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
                mappings.Add(new FieldToEntityPropertyMapping("Title", "Title", false));
                mappings.Add(new FieldToEntityPropertyMapping("Counter", "Counter", false));
                var mapper = new ListItemFieldMapper(mappings.ToArray());
                accessor.ListItemFieldMapper = mapper;
                accessor.ListName = "Счетчики";
                repo.ListItemAccessor = accessor;
                return repo;
            }
        }

		public OfficeDocumentsNumeration_templatesRepository Numeration_templatesRepository
        {
            get
            {
                var repo = new OfficeDocumentsNumeration_templatesRepository();
                var accessor = new ListItemAccessor<OfficeDocumentsNumeration_templatesEntity>();
                var mappings = new List<FieldToEntityPropertyMapping>();
                mappings.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
                mappings.Add(new FieldToEntityPropertyMapping("Title", "Title", false));
                mappings.Add(new FieldToEntityPropertyMapping("Template", "Template", false));
                var mapper = new ListItemFieldMapper(mappings.ToArray());
                accessor.ListItemFieldMapper = mapper;
                accessor.ListName = "Шаблоны нумерации";
                repo.ListItemAccessor = accessor;
                return repo;
            }
        }
    }

	/// <summary>
	/// Has no members yet; the factory only creates it and never reads it.
	/// </summary>
	public class TaskPageModule
    {
	}
}
