/*
 * Builds the three list repositories, each wired to a ListItemAccessor that knows the list's title
 * and how SharePoint fields map onto entity properties. The factory reads these list names to
 * match incoming lists, so each title here must equal the real list's title exactly. Nothing is
 * cached: every property read constructs a new repository, accessor and mapper.
 */
using Daltedor.TaskExecution.Core;
using DALTEDOR.Repository.Repository;
using DALTEDOR.SharePointDataModel;

namespace Daltedor.TaskExecution.Repository
{
    public class TasksExecutionModule
    {
        /// <summary>
        /// TaskExecutionListRepository
        /// </summary>
        public TasksExecutionTaskExecutionListRepository TaskExecutionListRepository {
            get
            {
                // Each mapping pairs a field name with the entity property of the same name, and
                // every property declared on the entity has one pair. The third argument true is
                // given only for ID, Author and Editor. An entity property that should load from
                // the list needs a pair here too.
                var repository = new TasksExecutionTaskExecutionListRepository
                {
                    ListItemAccessor = new ListItemAccessor<TasksExecutionTaskExecutionListEntity>
                    {
                        ListItemFieldMapper = new ListItemFieldMapper(
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("Title", "Title"),
                            new FieldToEntityPropertyMapping("Body", "Body"),
                            new FieldToEntityPropertyMapping("ExecutionNote", "ExecutionNote"),
                            new FieldToEntityPropertyMapping("Status", "Status"),
                            new FieldToEntityPropertyMapping("Author", "Author",true),
                            new FieldToEntityPropertyMapping("TaskCreated", "TaskCreated"),
                            new FieldToEntityPropertyMapping("DueDate", "DueDate"),
                            new FieldToEntityPropertyMapping("AssignedTo", "AssignedTo"),
                            new FieldToEntityPropertyMapping("TaskChainIds", "TaskChainIds"),
                            new FieldToEntityPropertyMapping("IsRedirectedTask", "IsRedirectedTask"),
                            new FieldToEntityPropertyMapping("DocumentLink", "DocumentLink"),
                                new FieldToEntityPropertyMapping("Editor", "Editor", true)
                        ),
                        ListName = "Поручения"
                    }
                };
                return repository;
            }
            
        }

        /// <summary>
        /// RedirectedTaskListRepository
        /// </summary>
        public TasksExecutionRedirectedTaskListRepository RedirectedTaskListRepository
        {
            get
            {
                // Maps only ID, ParentTaskChainIds and Author. The repository's current-user query
                // filters on the Author field mapped here.
                var repository = new TasksExecutionRedirectedTaskListRepository
                {
                    ListItemAccessor = new ListItemAccessor<TasksExecutionRedirectedTaskListEntity>
                    {
                        ListItemFieldMapper = new ListItemFieldMapper(
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("ParentTaskChainIds", "ParentTaskChainIds"),
                            new FieldToEntityPropertyMapping("Author", "Author",true)
                        ),
                        ListName = "Переназначаемые задачи"
                    }
                };
                return repository;
            }

        }

        /// <summary>
        /// TaskStatusChangeRulesRepository
        /// </summary>
        public TasksExecutionTaskStatusChangeRulesRepository TaskStatusChangeRulesRepository
        {
            get
            {
                // Rule items carry a Title and a CanBeChangedTo text. As in the other lists, ID is
                // mapped with true.
                var repository = new TasksExecutionTaskStatusChangeRulesRepository
                {
                    ListItemAccessor = new ListItemAccessor<TasksExecutionTaskStatusChangeRulesEntity>
                    {
                        ListItemFieldMapper = new ListItemFieldMapper(
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("Title", "Title"),
                            new FieldToEntityPropertyMapping("CanBeChangedTo", "CanBeChangedTo")
                        ),
                        ListName = "Правила смены статуса задач"
                    }
                };
                return repository;
            }

        }

    }
}
