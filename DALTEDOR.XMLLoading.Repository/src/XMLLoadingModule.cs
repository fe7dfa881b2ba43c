/*
 * Builds the repositories for the three SharePoint lists used by XML loading: the list sync
 * settings, the per-field sync settings and the sync history journal. Each property getter creates
 * a new repository, a typed ListItemAccessor and a ListItemFieldMapper from a list of
 * field-to-property mappings. It then sets the accessor's list name and attaches the accessor to
 * the repository. Nothing is cached or shared between reads, so every access repeats this setup
 * and yields an independent object. The list names set here are what
 * XMLLoadingDataModelRepositoryFactory matches against list titles.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.XMLLoading.Repository
{
    /// <summary>
    /// Модуль для доступа к адаптерам
    /// </summary>
    public class XMLLoadingModule
    {
        /// <summary>
        /// Репозиторий загрузки
        /// </summary>
        public XMLLoadingLists_SyncRepository Lists_SyncRepository
        {
            // Each read allocates and wires up a new repository, so callers that need the same
            // instance must keep the returned reference.
            get
            {
                XMLLoadingLists_SyncRepository xMLLoadingLists_SyncRepository = new XMLLoadingLists_SyncRepository();

                ListItemAccessor<XMLLoadingLists_SyncEntity> xMLLoadingLists_SyncListItemAccessor = new ListItemAccessor<XMLLoadingLists_SyncEntity>();

                List<FieldToEntityPropertyMapping> xMLLoadingLists_Sync_ListItemFieldMapping = new List<FieldToEntityPropertyMapping>();
                                                                
                // Every property declared on XMLLoadingLists_SyncEntity has one entry here, with
                // identical field and property names, and ID is the only entry given the extra
                // true argument. A property added to the entity needs a matching entry here before
                // the mapper will handle it.
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping( "ID", "ID", true));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping("Title", "Title"));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping("Description", "Description"));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping( "List_Internal_Name",  "List_Internal_Name"));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping( "Load_File_From_Library", "Load_File_From_Library"));                
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping( "Load_File_Before_Sync", "Load_File_Before_Sync"));                
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping( "File_Path", "File_Path"));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping( "File_Format", "File_Format"));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping("Selector", "Selector"));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping( "AccountSync",  "AccountSync"));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping("Author", "Author"));
                xMLLoadingLists_Sync_ListItemFieldMapping.Add(new FieldToEntityPropertyMapping("DeleteFromList", "DeleteFromList"));                

                // ToArray copies the finished mapping list into a new array for the mapper, so
                // entries added to the list afterwards would not reach it.
                ListItemFieldMapper xMLLoadingLists_SyncListItemFieldMapper = new ListItemFieldMapper(xMLLoadingLists_Sync_ListItemFieldMapping.ToArray());
                
                xMLLoadingLists_SyncListItemAccessor.ListItemFieldMapper = xMLLoadingLists_SyncListItemFieldMapper;
                // This name must equal the SharePoint list's Title exactly, because the factory
                // routes lists by that comparison. Renaming the list in SharePoint without
                // changing this string makes the factory throw for it.
                xMLLoadingLists_SyncListItemAccessor.ListName = "Настройки синхронизации списков";
                xMLLoadingLists_SyncRepository.ListItemAccessor = xMLLoadingLists_SyncListItemAccessor ;

                return xMLLoadingLists_SyncRepository;
            }
        }

        /// <summary>
        /// Репозиторий полей загрузки
        /// </summary>
        public XMLLoadingFields_SyncRepository Fields_SyncRepository
        {
            // Built the same way as the list settings repository, but bound to the per-field
            // settings list, and each read again returns a new repository.
            get
            {
                XMLLoadingFields_SyncRepository xMLLoadingFields_SyncRepository = new XMLLoadingFields_SyncRepository();

                ListItemAccessor<XMLLoadingFields_SyncEntity> ListItemAccessor = new ListItemAccessor<XMLLoadingFields_SyncEntity>();
                List<FieldToEntityPropertyMapping> entityMapping = new List<FieldToEntityPropertyMapping>();                
                
                entityMapping.Add(new FieldToEntityPropertyMapping( "ID", "ID", true));
                // List_Settings_ID is the only mapped property typed SPFieldLookupValue on the
                // entity; the other five entries map to strings or bools.
                entityMapping.Add(new FieldToEntityPropertyMapping("List_Settings_ID", "List_Settings_ID"));
                entityMapping.Add(new FieldToEntityPropertyMapping("Field_Internal_Name_In_List", "Field_Internal_Name_In_List"));
                entityMapping.Add(new FieldToEntityPropertyMapping("Selector", "Selector"));
                entityMapping.Add(new FieldToEntityPropertyMapping("Is_Key_Field", "Is_Key_Field"));
                entityMapping.Add(new FieldToEntityPropertyMapping("Is_Filter_Field", "Is_Filter_Field"));
                
                ListItemFieldMapper ListItemFieldMapper = new ListItemFieldMapper(entityMapping.ToArray());

                ListItemAccessor.ListItemFieldMapper = ListItemFieldMapper;
                // The factory matches list titles against this string to return this repository.
                ListItemAccessor.ListName = "Настройки синхронизации полей для списков";
                xMLLoadingFields_SyncRepository.ListItemAccessor = ListItemAccessor;
                
                return xMLLoadingFields_SyncRepository;
            }
        }

        /// <summary>
        /// Репозиторий журналирования синхронизаций
        /// </summary>
        public XMLLoadingLists_Sync_HistoryRepository Lists_Sync_HistoryRepository
        {
            // Builds the journal repository in the same way; its entity carries per-run counts of
            // created, updated and deleted entries.
            get
            {
                XMLLoadingLists_Sync_HistoryRepository xMLLoadingLists_Sync_HistoryRepository = new XMLLoadingLists_Sync_HistoryRepository();

                ListItemAccessor<XMLLoadingLists_Sync_HistoryEntity> xMLLoadingLists_Sync_HistoryListItemAccessor = new ListItemAccessor<XMLLoadingLists_Sync_HistoryEntity>();
                
                List<FieldToEntityPropertyMapping> entityMapping = new List<FieldToEntityPropertyMapping>();                
                
                entityMapping.Add(new FieldToEntityPropertyMapping( "ID", "ID", true));
                entityMapping.Add(new FieldToEntityPropertyMapping( "List_Settings_DataSource",  "List_Settings_DataSource"));
                entityMapping.Add(new FieldToEntityPropertyMapping( "Num_Create_Entries",  "Num_Create_Entries"));
                entityMapping.Add(new FieldToEntityPropertyMapping( "Num_Update_Entries",  "Num_Update_Entries"));
                entityMapping.Add(new FieldToEntityPropertyMapping( "Num_Delete_Entries",  "Num_Delete_Entries"));
                entityMapping.Add(new FieldToEntityPropertyMapping("Author", "Author"));
                // Created is mapped to a string property on the entity, not to a date type.
                entityMapping.Add(new FieldToEntityPropertyMapping("Created", "Created"));
                
                ListItemFieldMapper ListItemFieldMapper = new ListItemFieldMapper(entityMapping.ToArray());
                            
                xMLLoadingLists_Sync_HistoryListItemAccessor.ListItemFieldMapper = ListItemFieldMapper;
                xMLLoadingLists_Sync_HistoryListItemAccessor.ListName = "Журнал синхронизации списков";
                xMLLoadingLists_Sync_HistoryRepository.ListItemAccessor = xMLLoadingLists_Sync_HistoryListItemAccessor;

                return xMLLoadingLists_Sync_HistoryRepository;
            }
        }

        

    }
}
