/*
 * Repository for the task list named by the constructor argument, mapping each TaskEntity property
 * to the list field of the same internal name.
 */
using DALTEDOR.Repository.Repository;
using System.Collections.Generic;

namespace DALTEDOR.Notification.TasksNotifier
{
    public class TasksRepository: BaseEntityRepository<TaskEntity>
    {
        /// <summary>
        /// Field internal names, also used as entity property names in the mappings below.
        /// </summary>
        public const string TITLE_INTERNAL_NAME = "Title";
        public const string BODY_INTERNAL_NAME = "Body";
        public const string ASSIGNEDTO_INTERNAL_NAME = "AssignedTo";
        public const string STATUS_INTERNAL_NAME = "Status";
        public const string DUEDATE_INTERNAL_NAME = "DueDate";


        public TasksRepository(string listTitle)
        {
            var listItemAccessorStore = new ListItemAccessor<TaskEntity>();
            var fieldToEntityPropertyMappingList = new List<FieldToEntityPropertyMapping>();
            // ID is the only mapping whose third argument is true; every other field is mapped
            // with false.
            fieldToEntityPropertyMappingList.Add(new FieldToEntityPropertyMapping("ID", "ID", true));
            fieldToEntityPropertyMappingList.Add(new FieldToEntityPropertyMapping(TITLE_INTERNAL_NAME, TITLE_INTERNAL_NAME, false));
            fieldToEntityPropertyMappingList.Add(new FieldToEntityPropertyMapping(BODY_INTERNAL_NAME, BODY_INTERNAL_NAME, false));
            fieldToEntityPropertyMappingList.Add(new FieldToEntityPropertyMapping(ASSIGNEDTO_INTERNAL_NAME, ASSIGNEDTO_INTERNAL_NAME, false));
            fieldToEntityPropertyMappingList.Add(new FieldToEntityPropertyMapping(STATUS_INTERNAL_NAME, STATUS_INTERNAL_NAME, false));
            fieldToEntityPropertyMappingList.Add(new FieldToEntityPropertyMapping(DUEDATE_INTERNAL_NAME, DUEDATE_INTERNAL_NAME, false));

            // The mapper and list name are set on a local accessor before it is assigned, so
            // ListItemAccessor is only exposed fully configured.
            listItemAccessorStore.ListItemFieldMapper = new ListItemFieldMapper(fieldToEntityPropertyMappingList.ToArray());
            listItemAccessorStore.ListName = listTitle;
            ListItemAccessor = listItemAccessorStore;
        }
        
    }
}
