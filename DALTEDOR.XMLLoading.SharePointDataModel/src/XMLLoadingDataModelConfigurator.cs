/*
 * Defines the SharePoint storage for a list-synchronisation feature in one "XMLLoading" module of
 * a DataModel. It covers three lists and a document library for source files: per-list sync
 * settings, per-field mappings tied to those settings by a lookup, and a sync history log.
 * GetDataModel builds the model in two passes: ConfigureData declares each list's columns with the
 * .NET type their values are read as, and ConfigureUpgrade registers numbered upgrade steps that
 * create the library, lists, columns, default view layouts and form scripts. The upgrade methods
 * share one int counter passed by ref, so the version pair each step gets depends only on the
 * order of calls in ConfigureUpgrade. The class keeps no state, and each GetDataModel call starts
 * a new model.
 */
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.XMLLoading.SharePointDataModel
{
    /// <summary>
    /// Has no fields, so one instance can be reused and separate calls do not affect each other.
    /// </summary>
    public class XMLLoadingDataModelConfigurator
    {
        /// <summary>
        /// Creates a model named "XMLLoadingDataModel" and returns it with both the column
        /// declarations and the full upgrade chain registered on it.
        /// </summary>
        public DALTEDOR.SharePointDataModel.DataModel GetDataModel()
        {
            // A new model is built on every call, so two calls never share registrations or
            // upgrade numbering.
            DALTEDOR.SharePointDataModel.DataModel result = new DALTEDOR.SharePointDataModel.DataModel("XMLLoadingDataModel");

            // Column declarations are added first and the upgrade chain second. Both use the same
            // module name and the same list internal names ("Lists_Sync", "Fields_Sync",
            // "Lists_Sync_History"), which is what ties the typed declarations to the lists the
            // steps create.
            this.ConfigureData(result);
            // ConfigureUpgrade is private, so this is the only path by which the upgrade steps get
            // registered.
            this.ConfigureUpgrade(result);

            // The caller gets the model back with nothing else holding a reference to it from this
            // class.
            return result;
        }

        /// <summary>
        /// Public, so a caller can put these declarations on a model it built itself; unlike
        /// GetDataModel, it adds no upgrade steps. Person columns are declared as SPFieldUserValue,
        /// the lookup to the settings list as SPFieldLookupValue, flags as Boolean and the rest as
        /// String or Int32. Every chain starts from a fresh Module("XMLLoading") call with the same
        /// name.
        /// </summary>
        public void ConfigureData(DALTEDOR.SharePointDataModel.DataModel dataModel)
        {
            // Lists_Sync has one row per synchronised target list. It records the target list's
            // internal name, the data file address and whether the file comes from the library,
            // plus the file format, selector, responsible account and a flag for deleting entries
            // from the list. Title and Author are built-in fields of a SharePoint list, so
            // CreateFields has no step that adds them.
            dataModel.Module("XMLLoading")
                    .List(new DALTEDOR.SharePointDataModel.ListDefinition()
                    {
                        Title = "Настройки синхронизации списков",
                        InternalName = "Lists_Sync"
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Название",
                        InternalName = "Title",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Описание",
                        InternalName = "Description",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Внутреннее имя списка",
                        InternalName = "List_Internal_Name",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Загружать из библиотеки",
                        InternalName = "Load_File_From_Library",
                        PropertyType = typeof(Boolean)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Загружать файлы перед синхронизацией",
                        InternalName = "Load_File_Before_Sync",
                        PropertyType = typeof(Boolean)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Адрес файла данных",
                        InternalName = "File_Path",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Формат файла",
                        InternalName = "File_Format",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Селектор",
                        InternalName = "Selector",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Ответственный за синхронизацию",
                        InternalName = "AccountSync",
                        PropertyType = typeof(SPFieldUserValue)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Автор",
                        InternalName = "Author",
                        PropertyType = typeof(SPFieldUserValue)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Удалять записи из списка",
                        InternalName = "DeleteFromList",
                        PropertyType = typeof(Boolean)
                    });

            // Fields_Sync rows each point at one Lists_Sync item through List_Settings_ID and pair
            // a field internal name in the target list with a selector, plus two Boolean flags.
            // "Selector" also exists in Lists_Sync; SharePoint columns belong to their list, so
            // the same internal name in both lists does not clash.
            dataModel.Module("XMLLoading")
                    .List(new DALTEDOR.SharePointDataModel.ListDefinition()
                    {
                        Title = "Настройки синхронизации полей для списков",
                        InternalName = "Fields_Sync"
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Настройка для списка",
                        InternalName = "List_Settings_ID",
                        PropertyType = typeof(SPFieldLookupValue)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Внутреннее имя поля в списке",
                        InternalName = "Field_Internal_Name_In_List",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Селектор",
                        InternalName = "Selector",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Ключевое",
                        InternalName = "Is_Key_Field",
                        PropertyType = typeof(Boolean)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Фильтр",
                        InternalName = "Is_Filter_Field",
                        PropertyType = typeof(Boolean)
                    });

            // Lists_Sync_History stores a data source name and three entry counts. Author and
            // Created are built-in SharePoint fields that SharePoint fills when an item is added,
            // so they have no creation step in CreateFields.
            dataModel.Module("XMLLoading")
                    .List(new DALTEDOR.SharePointDataModel.ListDefinition()
                    {
                        Title = "Журнал синхронизации списков",
                        InternalName = "Lists_Sync_History"
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Источник данных",
                        InternalName = "List_Settings_DataSource",
                        PropertyType = typeof(String)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Добавлено записей",
                        InternalName = "Num_Create_Entries",
                        PropertyType = typeof(Int32)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Обновлено записей",
                        InternalName = "Num_Update_Entries",
                        PropertyType = typeof(Int32)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Удалено записей",
                        InternalName = "Num_Delete_Entries",
                        PropertyType = typeof(Int32)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Автор синхронизации",
                        InternalName = "Author",
                        PropertyType = typeof(SPFieldUserValue)
                    })
                    .Column(new DALTEDOR.SharePointDataModel.ColumnDefinition()
                    {
                        DisplayName = "Дата синхронизации",
                        InternalName = "Created",
                        PropertyType = typeof(String)
                    });
                    
        }

        /// <summary>
        /// Registers the upgrade steps as a chain of consecutive versions. The counter starts at 0,
        /// and each called method registers exactly one step from version to version + 1 and then
        /// increments it. That gives library 0→1, lists 1→2, columns 2→3, views 3→4, scripts 4→5.
        /// </summary>
        private void ConfigureUpgrade(DALTEDOR.SharePointDataModel.DataModel dataModel)
        {
            // Local rather than a field, so numbering restarts at 0 on every call and never
            // carries over between models.
            int version = 0;
            // Goes first because the library step refers to nothing created elsewhere.
            this.CreateLibraries(dataModel, ref version);
            // Lists come before columns because the column step adds fields to these three lists.
            // Its lookup column on Fields_Sync also targets Lists_Sync, so both lists must exist
            // from an earlier version.
            this.CreateLists(dataModel, ref version);
            // The column step precedes the view step because the views name columns such as
            // List_Internal_Name and Is_Key_Field that only this step creates.
            this.CreateFields(dataModel, ref version);
            // The script step comes after this one. Appending a new method call at the end keeps
            // the existing numbers, while inserting one earlier shifts every later step's versions
            // by one.
            this.CreateViews(dataModel, ref version);
            // Last step, 4→5. The counter is left at 5 and nothing reads it afterwards.
            this.AddJavaScriptToPages(dataModel, ref version);
        }

        /// <summary>
        /// Registers one step that attaches scripts to Lists_Sync pages. jQuery goes on all list
        /// views and on the display, edit and new forms, and ListSettingsForm.js goes on the same
        /// three forms. The other two lists get no scripts.
        /// </summary>
        private void AddJavaScriptToPages(DALTEDOR.SharePointDataModel.DataModel dataModel, ref int version)
        {
            // Within this step, the jQuery entry for each form type is registered before the
            // ListSettingsForm.js entry for that form type. The third Upgrade argument is an empty
            // string, as in every step here.
            dataModel.Module("XMLLoading")
                .Upgrade(version, version + 1, "")
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddJavaScriptToAllListViews()
                {
                    ListInternalName = "Lists_Sync",
                    ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.js"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddJavaScriptToForm()
                {
                    ListInternalName = "Lists_Sync",
                    PageType = PAGETYPE.PAGE_DISPLAYFORM,
                    ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.js"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddJavaScriptToForm()
                {
                    ListInternalName = "Lists_Sync",
                    PageType = PAGETYPE.PAGE_EDITFORM,
                    ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.js"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddJavaScriptToForm()
                {
                    ListInternalName = "Lists_Sync",
                    PageType = PAGETYPE.PAGE_NEWFORM,
                    ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.js"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddJavaScriptToForm()
                {
                    ListInternalName = "Lists_Sync",
                    PageType = PAGETYPE.PAGE_EDITFORM,
                    ScriptPath = "/_layouts/15/DALTEDOR.XMLLoading/ListSettingsForm.js"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddJavaScriptToForm()
                {
                    ListInternalName = "Lists_Sync",
                    PageType = PAGETYPE.PAGE_NEWFORM,
                    ScriptPath = "/_layouts/15/DALTEDOR.XMLLoading/ListSettingsForm.js"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddJavaScriptToForm()
                {
                    ListInternalName = "Lists_Sync",
                    PageType = PAGETYPE.PAGE_DISPLAYFORM,
                    ScriptPath = "/_layouts/15/DALTEDOR.XMLLoading/ListSettingsForm.js"
                });   
            // Advances the shared counter past the version this step upgrades to, keeping the
            // chain contiguous for any step appended after it.
            version++;
        }

        /// <summary>
        /// Registers one step that sets the column order of each list's default view. Each array
        /// gives column internal names in display order and mixes built-in fields (Title, Author,
        /// Created) with ones added by CreateFields. A name here must match an internal name
        /// exactly, not a display name.
        /// </summary>
        private void CreateViews(DALTEDOR.SharePointDataModel.DataModel dataModel, ref int version)
        {
            // The Lists_Sync order places DeleteFromList before Selector, unlike the declaration
            // order in ConfigureData. The history view lists the three counts first, then Author
            // and Created.
            dataModel.Module("XMLLoading")
                .Upgrade(version, version + 1, "")
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.SetDefaultViewColumnInOrder()
                {
                    ListInternalName = "Lists_Sync",
                    InternalNames = new string[]{
                        "Title",
                        "Description",
                        "List_Internal_Name",
                        "Load_File_From_Library",
                        "Load_File_Before_Sync",
                        "File_Path",
                        "DeleteFromList",
                        "Selector"
                    }
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.SetDefaultViewColumnInOrder()
                {
                    ListInternalName = "Fields_Sync",
                    InternalNames = new string[]{
                        "Title",
                        "List_Settings_ID",
                        "Field_Internal_Name_In_List",
                        "Selector",
                        "Is_Key_Field",
                        "Is_Filter_Field"
                    }
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.SetDefaultViewColumnInOrder()
                {
                    ListInternalName = "Lists_Sync_History",
                    InternalNames = new string[]{
                        "Num_Create_Entries",
                        "Num_Update_Entries",
                        "Num_Delete_Entries",
                        "Author",
                        "Created"
                    }
                });
            // After this the counter is 4, which AddJavaScriptToPages uses as its from-version.
            version++;
        }

        /// <summary>
        /// Registers one step that adds every custom column to the three lists, using the column
        /// kinds that SharePoint stores. Description becomes a multi-line note; File_Format becomes
        /// a choice of "xml", "csv" or "json" defaulting to "xml" and shown on new and edit forms;
        /// the Lists_Sync flags default to false. Required text columns are List_Internal_Name,
        /// Field_Internal_Name_In_List, Selector in Fields_Sync and List_Settings_DataSource.
        /// </summary>
        private void CreateFields(DALTEDOR.SharePointDataModel.DataModel dataModel, ref int version)
        {
            // The lookup List_Settings_ID on Fields_Sync is single-valued, required, and shows the
            // Title of a Lists_Sync item. With SPRelationshipDeleteBehavior.None, deleting a
            // Lists_Sync item neither cascades to nor is blocked by the Fields_Sync rows that
            // point at it. The three history count columns are added as optional text columns.
            dataModel.Module("XMLLoading")
                .Upgrade(version, version + 1, "")
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddNoteColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Описание",
                    InternalName = "Description"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Внутреннее имя списка",
                    InternalName = "List_Internal_Name",
                    Required = true
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddBooleanColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Загружать из библиотеки",
                    InternalName = "Load_File_From_Library",
                    DefaultValue = false
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddBooleanColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Загружать файлы перед синхронизацией",
                    InternalName = "Load_File_Before_Sync",
                    DefaultValue = false
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Адрес файла данных",
                    InternalName = "File_Path"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddChoiceColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Формат файла",
                    InternalName = "File_Format",
                    ChoiceList = new string[] { "xml", "csv", "json" },
                    DefaultValue = "xml",
                    ShowInNewForm = true,
                    ShowInEditForm = true
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Селектор",
                    InternalName = "Selector"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddBooleanColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Удалять записи из списка",
                    InternalName = "DeleteFromList",
                    DefaultValue = false
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddUserColumnToList()
                {
                    ListInternalName = "Lists_Sync",
                    DisplayName = "Ответственный за синхронизацию",
                    InternalName = "AccountSync"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddLookupColumnToList()
                {
                    ListInternalName = "Fields_Sync",
                    DisplayName = "Настройка для списка",
                    InternalName = "List_Settings_ID",
                    LookupListInternalName = "Lists_Sync",
                    LookupListFieldName = "Title",
                    RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None,
                    IsMultipleValue = false,
                    Required = true
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Fields_Sync",
                    DisplayName = "Внутреннее имя поля в списке",
                    InternalName = "Field_Internal_Name_In_List",
                    Required = true
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Fields_Sync",
                    DisplayName = "Селекто",
                    InternalName = "Selector",
                    Required = true
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddBooleanColumnToList()
                {
                    ListInternalName = "Fields_Sync",
                    DisplayName = "Ключевое",
                    InternalName = "Is_Key_Field"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddBooleanColumnToList()
                {
                    ListInternalName = "Fields_Sync",
                    DisplayName = "Фильтр",
                    InternalName = "Is_Filter_Field"
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Lists_Sync_History",
                    DisplayName = "Источник данных",
                    InternalName = "List_Settings_DataSource",
                    Required = true
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Lists_Sync_History",
                    DisplayName = "Добавлено записей",
                    InternalName = "Num_Create_Entries",
                    Required = false
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Lists_Sync_History",
                    DisplayName = "Обновлено записей",
                    InternalName = "Num_Update_Entries",
                    Required = false
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.AddTextColumnToList()
                {
                    ListInternalName = "Lists_Sync_History",
                    DisplayName = "Удалено записей",
                    InternalName = "Num_Delete_Entries",
                    Required = false
                });
            // After this the counter is 3, so CreateViews registers its step as 3→4.
            version++;
        }

        /// <summary>
        /// Registers one step that creates three generic SharePoint lists, all hidden from the
        /// quick launch. Grid editing is disabled on Lists_Sync and Lists_Sync_History but not set
        /// on Fields_Sync. Fields_Sync is created before Lists_Sync within the step, but its lookup
        /// to Lists_Sync is only added in the later column step.
        /// </summary>
        private void CreateLists(DALTEDOR.SharePointDataModel.DataModel dataModel, ref int version)
        {
            // Title strings match the ListDefinition titles in ConfigureData, and the internal
            // names are what every later step uses to find these lists.
            dataModel.Module("XMLLoading")
                .Upgrade(version, version + 1, "")
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.CreateList()
                {
                    Title = "Настройки синхронизации полей для списков",
                    InternalName = "Fields_Sync",
                    Description = "Этот вспомогательный список хранит в себе настройки отображения полей из синхронизируемого документа в поля синхронизируемого списка.",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.CreateList()
                {
                    Title = "Настройки синхронизации списков",
                    InternalName = "Lists_Sync",
                    Description = "Этот вспомогательный список хранит в себе настройки синхронизации для списка такие как:" +
                    "\n1)  Путь к синхронизируемому файлу;\n3)  URL загружаемого списка.",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList,
                    DisableGridEditing = true
                })
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.CreateList()
                {
                    Title = "Журнал синхронизации списков",
                    InternalName = "Lists_Sync_History",
                    Description = "Cписок хранит в себе историю синхронизации для списка.",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList,
                    DisableGridEditing = true
                });
            // After this the counter is 2, the from-version of the column step.
            version++;
        }

        /// <summary>
        /// Registers the first step, 0→1, which creates a single document library using the same
        /// CreateList element as the lists, with the DocumentLibrary template. The library has no
        /// column declarations in ConfigureData and no later steps touch it.
        /// </summary>
        private void CreateLibraries(DALTEDOR.SharePointDataModel.DataModel dataModel, ref int version)
        {
            // The library is hidden from the quick launch like the lists, and its internal name
            // "Files_Sync_Library" appears nowhere else in this class.
            dataModel.Module("XMLLoading")
                .Upgrade(version, version + 1, "")
                .Do(new DALTEDOR.SharePointDataModel.UpgradeElements.CreateList()
                {
                    Title = "Библиотека файлов синхронизации",
                    InternalName = "Files_Sync_Library",
                    Description = "Библиотека файлов для синхронизации.",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.DocumentLibrary                    
                });
            // Leaves the counter at 1, which CreateLists reads as its from-version when
            // ConfigureUpgrade calls it next.
            version++;
        }
    }
}
