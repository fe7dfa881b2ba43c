/*
 * Maps a SharePoint list to a typed repository by matching the list's title. SupportModule has one
 * property per list, and each property builds a repository whose ListItemAccessor holds the list
 * name and a field-to-property mapper. The factory compares the incoming list's title with each
 * accessor's ListName in turn and returns the repository that matches. Each property read builds
 * new objects, so no repository instance is shared between calls.
 */
using System.Linq;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using Microsoft.SharePoint;

namespace DALTEDOR.OrderToSupport.Repository
{
    /// <summary>
    /// Фабрика репозиториев.
    /// </summary>
    public class SupportDataModelRepositoryFactory :
        IRepositoryFactory
    {
        /// <summary>
        /// Свойство доступа к модулю SupportModule
        /// </summary>
        public SupportModule SupportModule { get; private set; }

        /// <summary>
        /// Фабрика репозиториев.
        /// </summary>
        public SupportDataModelRepositoryFactory()
        {
            // The module holds no state of its own, so this one instance only serves as the entry
            // point to the per-list property getters.
            this.SupportModule = new SupportModule();
        }

        /// <summary>
        /// Возвращает репозиторий для указанного списка.
        /// </summary>
        /// <param name="list">Экземпляр SPList</param>
        /// <returns>Репозиторий</returns>
        public IBaseEntityRepository GetRepository(SPList list)
        {
            // The comparison is an exact, case-sensitive string match on the title. A list titled
            // "Приоритет" returns from the first branch, and "Заявки на поддержку" returns from
            // the second. Each test reads a property, so the repository returned is a new
            // instance, not the one used in the comparison. A null list throws here.
            if (list.Title == this.SupportModule.Support_PriorityRepository.ListItemAccessor.ListName)
                return this.SupportModule.Support_PriorityRepository;
			else if (list.Title == this.SupportModule.Support_RequestsRepository.ListItemAccessor.ListName)
                return this.SupportModule.Support_RequestsRepository;
			

            // Any title with no matching branch ends here. Supporting a new list needs both a
            // SupportModule property and a branch above.
            throw new System.ApplicationException("Невозможно найти репозиторий");
        }
        
    }
    
}

namespace DALTEDOR.OrderToSupport.Repository
{
    /// <summary>
    /// Модуль репозиториев.
    /// </summary>
    public class SupportModule
    {
        /// <summary>
        /// Репозиторий для списка "Приоритет".
        /// </summary>
        public SupportSupport_PriorityRepository Support_PriorityRepository
        {
            get
            {
                // A new repository, accessor and mapper are built on every read of this property.
                SupportSupport_PriorityRepository result = new SupportSupport_PriorityRepository();
                
                ListItemAccessor<SupportSupport_PriorityEntity> listItemAccessor = new ListItemAccessor<SupportSupport_PriorityEntity>();
                // Each entry pairs a list field name with an entity property name. ID is the only
                // entry flagged true.
                FieldToEntityPropertyMapping[] autoMappingProperties = new[]
                {
                    new FieldToEntityPropertyMapping("ID", "ID", true),
                    new FieldToEntityPropertyMapping("Title", "Title", false),
                };
                // ToArray copies the array before it is passed to the mapper.
                ListItemFieldMapper listItemFieldMapper = new ListItemFieldMapper(autoMappingProperties.ToArray());
                listItemAccessor.ListItemFieldMapper = listItemFieldMapper;
                // This name is the value GetRepository matches list titles against, so renaming
                // the list means changing it here.
                listItemAccessor.ListName = "Приоритет";

                // The accessor is assigned last, after its mapper and name are set.
                result.ListItemAccessor = listItemAccessor;

                return result;
            }
        }
		
        /// <summary>
        /// Репозиторий для списка "Заявки на поддержку".
        /// </summary>
        public SupportSupport_RequestsRepository Support_RequestsRepository
        {
            get
            {
                SupportSupport_RequestsRepository result = new SupportSupport_RequestsRepository();
                
                ListItemAccessor<SupportSupport_RequestsEntity> listItemAccessor = new ListItemAccessor<SupportSupport_RequestsEntity>();
                // Field names must match SupportSupport_RequestsEntity's properties. Priority,
                // Author and Editor map to SharePoint lookup and user value types.
                FieldToEntityPropertyMapping[] autoMappingProperties = new[]
                {
                    new FieldToEntityPropertyMapping("ID", "ID", true),
                    new FieldToEntityPropertyMapping("Title", "Title", false),
                    new FieldToEntityPropertyMapping("Task_Description", "Task_Description", false),
                    new FieldToEntityPropertyMapping("Input_Data", "Input_Data", false),
                    new FieldToEntityPropertyMapping("Comments", "Comments", false),
                    new FieldToEntityPropertyMapping("Priority", "Priority", false),
                    new FieldToEntityPropertyMapping("Status", "Status", false),
                    new FieldToEntityPropertyMapping("Author", "Author", false),
                    new FieldToEntityPropertyMapping("Editor", "Editor", false),
                    new FieldToEntityPropertyMapping("Created", "Created", false),
                };
                ListItemFieldMapper listItemFieldMapper = new ListItemFieldMapper(autoMappingProperties.ToArray());
                listItemAccessor.ListItemFieldMapper = listItemFieldMapper;
                // GetRepository matches list titles against this name, so it must equal the list's
                // title exactly.
                listItemAccessor.ListName = "Заявки на поддержку";

                result.ListItemAccessor = listItemAccessor;

                return result;
            }
        }
		
    }
}
