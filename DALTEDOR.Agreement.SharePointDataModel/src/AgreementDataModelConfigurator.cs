/*
 * Builds the description of the agreement module's SharePoint data model: a DataModel named
 * AgreementDataModel that holds column mappings for four lists and a chain of numbered upgrade
 * steps that create them. GetDataModel first has ConfigureData declare each list with its columns
 * and their .NET value types, then has ConfigureUpgrade register the upgrade steps. The upgrade
 * methods share the instance field version, which ConfigureUpgrade resets to 0. CreateLists,
 * CreateFields and AddContentTypesToLists each use it as the from-version and then increment it,
 * giving the Agreement module steps 0→1, 1→2 and 2→3. The content type sits in a separate
 * AgreementContentType module with its own fixed step 0→1, so the order of calls in
 * ConfigureUpgrade decides which step number each Agreement change gets.
 */
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Microsoft.SharePoint;
using System;
using System.IO;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.Agreement.SharePointDataModel
{
    /// <summary>
    /// Класс для формирования модели данных
    /// </summary>
    public class AgreementDataModelConfigurator
    {
        /// <summary>
        /// Holds the next free from-version for upgrade steps in the Agreement module. It only
        /// matters while ConfigureUpgrade runs: that method resets it to 0, and the steps then take
        /// 0, 1 and 2 in turn, so after a GetDataModel call it is left at 3.
        /// </summary>
        private int version = 0;

        /// <summary>
        /// Список процессов согласования
        /// </summary>
        private const string processListName = "ProcessAgreement";

        /// <summary>
        /// Список стадий
        /// </summary>
        private const string stagesListName = "StagesAgreement";

        /// <summary>
        /// Список истории процесса согласования
        /// </summary>
        private const string historyListName = "HistoryAgreement";

        /// <summary>
        /// Список задач согласования
        /// </summary>
        private const string taskListName = "TaskAgreement";

        /// <summary>
        /// Папка шаблонов оповещений в каталоге компонента (15\TEMPLATE\FEATURES)
        /// </summary>
        private static readonly string templatesFolder = Path.Combine(SPUtility.GetVersionedGenericSetupPath("TEMPLATE", 15),
            "FEATURES", "DALTEDOR.Agreement_DALTEDOR.Agreement", "AgreementTemplates");

        /// <summary>
        /// Возвращает описание модели в библиотеке DALTEDOR
        /// </summary>
        public DataModel GetDataModel()
        {
            // The name given here identifies the whole model, and every list below is placed under
            // the module named Agreement of this instance.
            var dataModel = new DataModel("AgreementDataModel");
            // Column descriptions are added first and upgrade steps second. The two parts do not
            // read each other, but both use the list internal names from the constants above, so
            // renaming a constant changes both the mapping and the list that gets created.
            ConfigureData(dataModel);
            // ConfigureUpgrade resets version before registering anything, so calling GetDataModel
            // again on the same instance yields the same step numbers rather than continuing from
            // 3.
            ConfigureUpgrade(dataModel);

            // Each call returns a new DataModel, so models from separate calls do not share list
            // or step definitions.
            return dataModel;
        }

        /// <summary>
        /// Конфигурирует данные
        /// </summary>
        /// <param name="dataModel">Модель данных</param>
        public void ConfigureData(DataModel dataModel)
        {
            // Describes the process list: a name, a description, and Stage, a single lookup value
            // naming the final stage of the process. CreateFields points Stage at the Title of the
            // stages list and makes it required.
            dataModel
                .Module("Agreement")
                .List(new ListDefinition
                {
                    Title = "Процессы согласования",
                    InternalName = processListName
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Title",
                    DisplayName = "Название процесса"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Description",
                    DisplayName = "Описание процесса"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Stage",
                    DisplayName = "Завершающая стадия согласования",
                    PropertyType = typeof(SPFieldLookupValue)
                });

            // Describes the stages list. PrevStage is a lookup into this same list, so stages form
            // a chain in which each one names the stage before it. MaxDuration is typed int,
            // matching the whole-number column with a minimum of 1 that CreateFields adds, and
            // Users holds a collection of users or groups.
            dataModel
                .Module("Agreement")
                .List(new ListDefinition
                {
                    Title = "Стадии согласования",
                    InternalName = stagesListName
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Title",
                    DisplayName = "Название стадии"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "PrevStage",
                    DisplayName = "Предыдущая стадия",
                    PropertyType = typeof(SPFieldLookupValue)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Users",
                    DisplayName = "Согласующие лица",
                    PropertyType = typeof(SPFieldUserValueCollection)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Type",
                    DisplayName = "Тип стадии",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Status",
                    DisplayName = "Статус при создании задачи",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "MaxDuration",
                    DisplayName = "Длительность стадии в днях",
                    PropertyType = typeof(int)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TaskTitle",
                    DisplayName = "Заголовок задачи при создании",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TaskDescription",
                    DisplayName = "Описание задачи при создании",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "TaskPriority",
                    DisplayName = "Важность задачи при создании",
                    PropertyType = typeof(string)
                });

            // Describes the task list columns with their value types. No upgrade step adds these
            // columns: the list is created from the Tasks template, which supplies them, and
            // CreateFields only adds columns to the process and stages lists.
            dataModel
                .Module("Agreement")
                .List(new ListDefinition
                {
                    Title = "Задачи согласования",
                    InternalName = taskListName
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Title",
                    DisplayName = "Название задачи"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "PercentComplete",
                    DisplayName = "% завершения",
                    PropertyType = typeof(double)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Priority",
                    DisplayName = "Важность"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "StartDate",
                    DisplayName = "Дата начала",
                    PropertyType = typeof(DateTime)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "DueDate",
                    DisplayName = "Срок выполнения",
                    PropertyType = typeof(DateTime)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "AssignedTo",
                    DisplayName = "Кому назначено",
                    PropertyType = typeof(SPFieldUserValue)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Body",
                    DisplayName = "Описание",
                    PropertyType = typeof (string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Predecessors",
                    DisplayName = "Предшественники",
                    PropertyType = typeof(SPFieldLookupValueCollection)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Status",
                    DisplayName = "Статус",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "RelatedItems",
                    DisplayName = "Связанные элементы",
                    PropertyType = typeof(SPRelatedFieldCollection)
                });

            // Describes the history list, which is created from the WorkflowHistory template.
            // Modified and Created are marked read-only because SharePoint fills them itself, and
            // Author and Editor map to single user values.
            dataModel
                .Module("Agreement")
                .List(new ListDefinition
                {
                    Title = "История согласования",
                    InternalName = historyListName
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Modified",
                    DisplayName = "Изменено",
                    IsReadOnly = true,
                    PropertyType = typeof(DateTime)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Created",
                    DisplayName = "Создано",
                    IsReadOnly = true,
                    PropertyType = typeof(DateTime)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Event",
                    DisplayName = "Тип события",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "WorkflowInstance",
                    DisplayName = "Родительский экземпляр журнала рабочих процессов",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "WorkflowAssociation",
                    DisplayName = "Идентификатор сопоставления рабочего процесса",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "WorkflowTemplate",
                    DisplayName = "Идентификатор шаблона рабочего процесса",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "List",
                    DisplayName = "Идентификатор списка",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Item",
                    DisplayName = "Идентификатор элемента",
                    PropertyType = typeof(int)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "User",
                    DisplayName = "Идентификатор пользователя",
                    PropertyType = typeof(SPFieldUserValue)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Occured",
                    DisplayName = "Дата события",
                    PropertyType = typeof(DateTime)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Group",
                    DisplayName = "Тип группы",
                    PropertyType = typeof(int)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Outcome",
                    DisplayName = "Результат",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Duration",
                    DisplayName = "Длительность",
                    PropertyType = typeof(int)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Description",
                    DisplayName = "Описание",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Data",
                    DisplayName = "Данные",
                    PropertyType = typeof(string)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Author",
                    DisplayName = "Кем создано",
                    PropertyType = typeof(SPFieldUserValue)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Editor",
                    DisplayName = "Кем изменено",
                    PropertyType = typeof(SPFieldUserValue)
                });
        }
        
        /// <summary>
        /// Формирует обновления для модели данных
        /// </summary>
        private void ConfigureUpgrade(DataModel dataModel)
        {
            // Resetting here makes the numbering start from 0 on each call, so a repeated build
            // produces 0→1, 1→2 and 2→3 again instead of 3→4 and so on.
            version = 0; //Инициализация версии 

            // Uses its own module and literal step numbers, so it does not advance version. It
            // still comes before AddContentTypesToLists, which attaches the content type to the
            // task list by name.
            CreateContentTypes(dataModel);
            // The lists must exist before CreateFields adds columns to them and before the lookups
            // point at them; with this order the lists take step 0→1.
            CreateLists(dataModel);
            // Takes step 1→2, after the lists it adds columns to and looks up into have been
            // created.
            CreateFields(dataModel);
            // Takes step 2→3 and comes last, after both the task list and the content type have
            // been registered. Swapping any two of these three calls would change which step
            // number each change gets.
            AddContentTypesToLists(dataModel);
        }

        /// <summary>
        /// Registers a single upgrade step from the current version to the next. That step creates
        /// the template library, uploads the notification templates into it and creates the four
        /// agreement lists.
        /// </summary>
        private void CreateLists(DataModel dataModel)
        {
            // The document library is listed before the five AddFileToDocumentLibrary actions that
            // find it by LibInternalName; each file is read from templatesFolder and stored under
            // the same file name. Of the four lists, only the task list is put on Quick Launch.
            // The history and task lists use the WorkflowHistory and Tasks templates, while the
            // process and stages lists are generic lists.
            dataModel.Module("Agreement")
                .Upgrade(version, version + 1, "")
                .Do(new CreateList
                {
                    InternalName = "AgreementTemplateLibrary",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.DocumentLibrary,
                    Title = "Библиотека шаблонов согласования",
                    Description = "Библиотека шаблонов модуля согласования"
                })
                .Do(new AddFileToDocumentLibrary
                {
                    FileFullPath = Path.Combine(templatesFolder, "NewAgreementTaskTemplate.cshtml"),
                    FileName = @"NewAgreementTaskTemplate.cshtml",
                    LibInternalName = @"AgreementTemplateLibrary"
                })
                .Do(new AddFileToDocumentLibrary
                {
                    FileFullPath = Path.Combine(templatesFolder, "UpdateAgreementTaskTemplate.cshtml"),
                    FileName = @"UpdateAgreementTaskTemplate.cshtml",
                    LibInternalName = @"AgreementTemplateLibrary"
                })
                .Do(new AddFileToDocumentLibrary
                {
                    FileFullPath = Path.Combine(templatesFolder, "CompleteAgreementTaskTemplate.cshtml"),
                    FileName = @"CompleteAgreementTaskTemplate.cshtml",
                    LibInternalName = @"AgreementTemplateLibrary"
                })
                .Do(new AddFileToDocumentLibrary
                {
                    FileFullPath = Path.Combine(templatesFolder, "ProcessCompleted.cshtml"),
                    FileName = @"ProcessCompleted.cshtml",
                    LibInternalName = @"AgreementTemplateLibrary"
                })
                .Do(new AddFileToDocumentLibrary
                {
                    FileFullPath = Path.Combine(templatesFolder, "StageChanged.cshtml"),
                    FileName = @"StageChanged.cshtml",
                    LibInternalName = @"AgreementTemplateLibrary"
                })
                .Do(new CreateList
                {
                    Title = "Процессы согласования",
                    Description = "Перечень процессов согласования",
                    InternalName = processListName,
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList
                })
                .Do(new CreateList
                {
                    Title = "Стадии согласования",
                    Description = "Список стадий для процессов согласования",
                    InternalName = stagesListName,
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList
                })
                .Do(new CreateList
                {
                    Title = "История согласования",
                    Description = "История согласования",
                    InternalName = historyListName,
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.WorkflowHistory
                })
                .Do(new CreateList
                {
                    Title = "Задачи согласования",
                    Description = "Задачи согласования",
                    InternalName = taskListName,
                    IsOnQuickLaunch = true,
                    ListTemplateType = SPListTemplateType.Tasks
                });
            
            // Moves version on, so CreateFields, which is called next, registers step 1→2.
            version++;
        }

        /// <summary>
        /// Registers the agreement task content type, derived from the parent content type named
        /// Задача рабочего процесса and placed in group СДЦ.
        /// </summary>
        private void CreateContentTypes(DataModel dataModel)
        {
            // The step numbers are literals rather than version, so this step stays 0→1 in its own
            // module wherever it is called in ConfigureUpgrade.
            dataModel
                .Module("AgreementContentType")
                .Upgrade(0, 1, "")
                .Do(new CreateContentType
                {
                    ContentTypeName = "Задача согласования",
                    Group = "СДЦ",
                    ParentContentTypeName = "Задача рабочего процесса"
                });
        }

        /// <summary>
        /// Adds the agreement content type to the task list. It refers to the type by the same name
        /// that CreateContentType gives it, so the two strings must match exactly.
        /// </summary>
        private void AddContentTypesToLists(DataModel dataModel)
        {
            // With the call order in ConfigureUpgrade this is step 2→3 of the Agreement module,
            // the last one.
            dataModel.Module("Agreement")
                .Upgrade(version, version + 1, "")
                .Do(new AddContentTypesToList
                {
                    ListInternalName = taskListName,
                    ContentTypeNames = new [] { "Задача согласования" }
                });

            // Leaves version at 3 once the full sequence has run.
            version++;
        }

        /// <summary>
        /// Registers one upgrade step that adds the custom columns to the process and stages lists;
        /// the task and history lists get no columns here.
        /// </summary>
        private void CreateFields(DataModel dataModel)
        {
            // Stage on the process list is a required single lookup into the stages list's Title
            // with delete behavior None, so processes that name a stage do not block deleting it.
            // PrevStage on the stages list looks up the same list with Restrict, which blocks
            // deleting a stage while another stage names it as previous. Users accepts several
            // users or groups, Type and TaskPriority are choices defaulting to Последовательная
            // and (2) Обычная, and MaxDuration allows whole numbers from 1 up.
            dataModel.Module("Agreement")
                .Upgrade(version, version + 1, "")
                .Do(new AddNoteColumnToList
                {
                    ListInternalName = processListName,
                    InternalName = "Description",
                    DisplayName = "Описание",
                    Required = false
                })
                .Do(new AddLookupColumnToList
                {
                    ListInternalName = processListName,
                    InternalName = "Stage",
                    DisplayName = "Завершающая стадия согласования",
                    Required = true,
                    IsMultipleValue = false,
                    LookupListInternalName = stagesListName,
                    LookupListFieldName = "Title",
                    RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None
                })
                .Do(new AddLookupColumnToList
                {
                    ListInternalName = stagesListName,
                    InternalName = "PrevStage",
                    DisplayName = "Предыдущая стадия",
                    Required = false,
                    IsMultipleValue = false,
                    LookupListInternalName = stagesListName,
                    LookupListFieldName = "Title",
                    RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.Restrict
                })

                .Do(new AddUserColumnToList
                {
                    ListInternalName = stagesListName,
                    InternalName = "Users",
                    DisplayName = "Согласующие лица",
                    AllowGroupSelection = true,
                    Required = true,
                    IsMultipleValue = true,
                    EnforseUniqueValue = false
                })
                .Do(new AddChoiceColumnToList
                {
                    ListInternalName = stagesListName,
                    InternalName = "Type",
                    DisplayName = "Тип стадии",
                    ChoiceList = new []{"Последовательная", "Параллельная"},
                    DefaultValue = "Последовательная",
                    ShowInEditForm = true,
                    ShowInNewForm = true
                })
                .Do(new AddTextColumnToList
                {
                    ListInternalName = stagesListName,
                    InternalName = "Status",
                    DisplayName = "Статус",
                    EnforseUniqueValue = false,
                    Required = true
                })
                .Do(new AddNumberColumnToList
                {
                    ListInternalName = stagesListName,
                    InternalName = "MaxDuration",
                    DisplayName = "Срок, количество дней",
                    CountDecimalPlaces = SPNumberFormatTypes.NoDecimal,
                    Min = 1,
                    Required = true
                })
                .Do(new AddTextColumnToList
                {
                    ListInternalName = stagesListName,
                    InternalName = "TaskTitle",
                    DisplayName = "Заголовок задачи",
                    Required = true
                })
                .Do(new AddNoteColumnToList
                {
                    ListInternalName = stagesListName,
                    InternalName = "TaskDescription",
                    DisplayName = "Описание задачи",
                    Required = true
                })
                .Do(new AddChoiceColumnToList
                {
                    ListInternalName = stagesListName,
                    InternalName = "TaskPriority",
                    DisplayName = "Важность",
                    ChoiceList = new []{ "(1) Высокая", "(2) Обычная", "(3) Низкая" },
                    DefaultValue = "(2) Обычная",
                    Required = true
                });

            // Moves version on, so AddContentTypesToLists, which is called next, registers step
            // 2→3.
            version++;
        }
    }
}
