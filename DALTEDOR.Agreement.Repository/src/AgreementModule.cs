/*
 * Assembles the four agreement repositories by pairing each one with a ListItemAccessor, a
 * field-to-property mapping table and a SharePoint list name. Each getter runs the same steps: it
 * creates the repository and accessor, fills a mapping list, freezes it into a
 * ListItemFieldMapper, sets the list name and attaches the accessor. No instance is cached, so
 * each read returns a new, fully configured repository, and repositories from two reads share no
 * state. AgreementDataModelRepositoryFactory reads these properties to find a repository whose
 * ListName equals a list's title.
 */
using DALTEDOR.Repository.Repository;
using System.Collections.Generic;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementModule
    {
        /// <summary>
        /// Builds a new repository on every read. Callers that need the same instance must keep the
        /// returned object rather than reading the property again.
        /// </summary>
        public AgreementProcessAgreementRepository ProcessAgreementRepository
        {
            get
            {
                var repository = new AgreementProcessAgreementRepository();

                // The accessor's generic argument must be the entity type of the repository it is
                // attached to, here AgreementProcessAgreementEntity for
                // AgreementProcessAgreementRepository.
                var listItemAccessor = new ListItemAccessor<AgreementProcessAgreementEntity>();
                var mappings = new List<FieldToEntityPropertyMapping>();
                    // In every mapping in this class the two names are the same string, so each
                    // list field maps to the entity property with that name. Only ID is flagged
                    // true for this list.
                    mappings.Add(new FieldToEntityPropertyMapping("ID","ID", true));
                    mappings.Add(new FieldToEntityPropertyMapping("Title","Title", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Description","Description", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Stage","Stage", false));
                // ToArray copies the mappings into a new array, so the mapper does not depend on
                // the local list after this line.
                listItemAccessor.ListItemFieldMapper = new ListItemFieldMapper(mappings.ToArray());
                // This name is the value the factory compares with SPList.Title. It must equal the
                // list's title exactly, or GetRepository throws for that list.
                listItemAccessor.ListName = "Процессы согласования";

                // The accessor is attached only after its mapper and list name are set, so the
                // repository is never returned half configured.
                repository.ListItemAccessor = listItemAccessor;

                return repository;
            }
        }
        public AgreementStagesAgreementRepository StagesAgreementRepository
        {
            get
            {
                var repository = new AgreementStagesAgreementRepository();

                var listItemAccessor = new ListItemAccessor<AgreementStagesAgreementEntity>();
                var mappings = new List<FieldToEntityPropertyMapping>();
                    mappings.Add(new FieldToEntityPropertyMapping("ID","ID", true));
                    mappings.Add(new FieldToEntityPropertyMapping("Title","Title", false));
                    // PrevStage maps to an SPFieldLookupValue property, so a stage refers to a
                    // single earlier stage through a lookup.
                    mappings.Add(new FieldToEntityPropertyMapping("PrevStage","PrevStage", false));
                    // Users maps to an SPFieldUserValueCollection, so a stage can hold several
                    // users, unlike the single-user fields on tasks and history.
                    mappings.Add(new FieldToEntityPropertyMapping("Users","Users", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Type","Type", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Status","Status", false));
                    mappings.Add(new FieldToEntityPropertyMapping("MaxDuration","MaxDuration", false));
                    mappings.Add(new FieldToEntityPropertyMapping("TaskTitle","TaskTitle", false));
                    mappings.Add(new FieldToEntityPropertyMapping("TaskDescription","TaskDescription", false));
                    mappings.Add(new FieldToEntityPropertyMapping("TaskPriority","TaskPriority", false));
                listItemAccessor.ListItemFieldMapper = new ListItemFieldMapper(mappings.ToArray());
                // The factory matches stages lists by this title.
                listItemAccessor.ListName = "Стадии согласования";

                repository.ListItemAccessor = listItemAccessor;

                return repository;
            }
        }
        public AgreementTaskAgreementRepository TaskAgreementRepository
        {
            get
            {
                var repository = new AgreementTaskAgreementRepository();

                var listItemAccessor = new ListItemAccessor<AgreementTaskAgreementEntity>();
                var mappings = new List<FieldToEntityPropertyMapping>();
                    // The task list uses the same pattern with eleven mappings, and ID is again
                    // the only one flagged true.
                    mappings.Add(new FieldToEntityPropertyMapping("ID","ID", true));
                    mappings.Add(new FieldToEntityPropertyMapping("Title","Title", false));
                    mappings.Add(new FieldToEntityPropertyMapping("PercentComplete","PercentComplete", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Priority","Priority", false));
                    mappings.Add(new FieldToEntityPropertyMapping("StartDate","StartDate", false));
                    mappings.Add(new FieldToEntityPropertyMapping("DueDate","DueDate", false));
                    mappings.Add(new FieldToEntityPropertyMapping("AssignedTo","AssignedTo", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Body","Body", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Predecessors","Predecessors", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Status","Status", false));
                    // RelatedItems maps to an SPRelatedFieldCollection property on the task
                    // entity.
                    mappings.Add(new FieldToEntityPropertyMapping("RelatedItems","RelatedItems", false));
                listItemAccessor.ListItemFieldMapper = new ListItemFieldMapper(mappings.ToArray());
                // The factory matches task lists by this title.
                listItemAccessor.ListName = "Задачи согласования";

                repository.ListItemAccessor = listItemAccessor;

                return repository;
            }
        }
        public AgreementHistoryAgreementRepository HistoryAgreementRepository
        {
            get
            {
                var repository = new AgreementHistoryAgreementRepository();

                var listItemAccessor = new ListItemAccessor<AgreementHistoryAgreementEntity>();
                var mappings = new List<FieldToEntityPropertyMapping>();
                    mappings.Add(new FieldToEntityPropertyMapping("ID","ID", true));
                    // Here Modified and Created are flagged true as well as ID, so this list has
                    // three flagged mappings where the other lists have one.
                    mappings.Add(new FieldToEntityPropertyMapping("Modified","Modified", true));
                    mappings.Add(new FieldToEntityPropertyMapping("Created","Created", true));
                    mappings.Add(new FieldToEntityPropertyMapping("Event","Event", false));
                    mappings.Add(new FieldToEntityPropertyMapping("WorkflowInstance","WorkflowInstance", false));
                    mappings.Add(new FieldToEntityPropertyMapping("WorkflowAssociation","WorkflowAssociation", false));
                    mappings.Add(new FieldToEntityPropertyMapping("WorkflowTemplate","WorkflowTemplate", false));
                    mappings.Add(new FieldToEntityPropertyMapping("List","List", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Item","Item", false));
                    mappings.Add(new FieldToEntityPropertyMapping("User","User", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Occured","Occured", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Group","Group", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Outcome","Outcome", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Duration","Duration", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Description","Description", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Data","Data", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Author","Author", false));
                    mappings.Add(new FieldToEntityPropertyMapping("Editor","Editor", false));
                listItemAccessor.ListItemFieldMapper = new ListItemFieldMapper(mappings.ToArray());
                // The factory matches history lists by this title.
                listItemAccessor.ListName = "История согласования";

                repository.ListItemAccessor = listItemAccessor;

                return repository;
            }
        }
    }
}
