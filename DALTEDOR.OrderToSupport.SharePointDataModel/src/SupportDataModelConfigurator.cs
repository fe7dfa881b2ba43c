/*
 * Describes a support-request module for a SharePoint data model: a priority list and a request
 * list, their columns, and a chain of upgrade steps that build those lists, a template library,
 * views and page scripts on a site. GetDataModel creates the model, fills in the column
 * description through ConfigureData, and then registers the upgrade steps through
 * ConfigureUpgrade. The upgrade steps are keyed by version pairs from 0→1 through 5→6. Each pair
 * starts where the previous one ended, and later steps use lists and columns that earlier steps
 * create. The two private query builders supply the CAML filters for the views added in step 3→4.
 */
namespace DALTEDOR.OrderToSupport.SharePointDataModel
{
    using DALTEDOR.SharePointDataModel;
    using DALTEDOR.SharePointDataModel.UpgradeElements;
    using Microsoft.SharePoint;
    using DALTEDOR.SharePoint.Interoperation.Service;
    using Constants = DALTEDOR.Core.Constants;
    using DALTEDOR.Caml;
    using DALTEDOR.Core;
    using System;
    using System.IO;
    using Microsoft.SharePoint.Utilities;

    public class SupportDataModelConfigurator
    {
        /// <summary>
        /// Every Module call in this class passes this name, so the column description and all
        /// upgrade steps are registered under the same key.
        /// </summary>
        public const string MODULE_NAME_SUPPORT = "Support";
        public const string LIST_TITLE_PRIORITY = "Приоритет";
        /// <summary>
        /// Used for the column description, for the list creation in step 1→2, and as the lookup
        /// target of the request list's Priority column. A change here has to be made in all three
        /// places at once, which this shared constant ensures.
        /// </summary>
        public const string LIST_INTERNAL_NAME_PRIORITY = "Support_Priority";
        public const string LIST_TITLE_REQUESTS = "Заявки на поддержку";
        /// <summary>
        /// Every request-list upgrade step finds its list through this internal name. It must stay
        /// equal to the InternalName that step 1→2 gives the list it creates.
        /// </summary>
        public const string LIST_INTERNAL_NAME_REQUESTS = "Support_Requests"; 

        /// <summary>
        /// Папка шаблонов оповещений в каталоге компонента (15\TEMPLATE\FEATURES)
        /// </summary>
        private static readonly string templatesFolder = Path.Combine(SPUtility.GetVersionedGenericSetupPath("TEMPLATE", 15),
            "FEATURES", "DALTEDOR.OrderToSupport_DALTEDOR.Typical.Support", "TemplateFiles");
        
        /// <summary>
        /// Builds a complete model on each call. Data is configured before upgrades, and both parts
        /// are written into the same DataModel instance, which the caller receives.
        /// </summary>
        public DataModel GetDataModel()
        {
            DataModel dataModel = new DataModel("SupportDataModel");
            ConfigureData(dataModel);
            ConfigureUpgrade(dataModel);
            return dataModel;
        }

        /// <summary>
        /// Describes the columns as they exist after the upgrades. PropertyType gives the CLR type
        /// of each value: lookups as SPFieldLookupValue, Author and Editor as SPFieldUserValue, and
        /// Created as DateTime. The Title entries set no type.
        /// </summary>
        public void ConfigureData(DataModel dataModel)
        {
            // The priority list exposes only its Title column, and that column is what the
            // Priority lookup on the request list displays.
            dataModel.Module(MODULE_NAME_SUPPORT)
                .List(new ListDefinition { Title = LIST_TITLE_PRIORITY, InternalName = LIST_INTERNAL_NAME_PRIORITY})
                .Column(new ColumnDefinition { DisplayName = "Название", InternalName = "Title" });

            dataModel.Module(MODULE_NAME_SUPPORT)
                .List(new ListDefinition { Title = LIST_TITLE_REQUESTS, InternalName = LIST_INTERNAL_NAME_REQUESTS })
                .Column(new ColumnDefinition { DisplayName = "Тема", InternalName = "Title" })
                .Column(new ColumnDefinition { DisplayName = "Описание задачи или проблемы", InternalName = "Task_Description", PropertyType = typeof(string) })
                .Column(new ColumnDefinition { DisplayName = "Исходные данные (условия)", InternalName = "Input_Data", PropertyType = typeof(string)  })
                .Column(new ColumnDefinition { DisplayName = "Комментарий", InternalName = "Comments", PropertyType = typeof(string) })
                .Column(new ColumnDefinition { DisplayName = LIST_TITLE_PRIORITY, InternalName = "Priority", PropertyType= typeof(SPFieldLookupValue) })
                .Column(new ColumnDefinition { DisplayName = "Статус", InternalName = "Status", PropertyType = typeof(string)})
                .Column(new ColumnDefinition { DisplayName = "Кем создано", InternalName = "Author", PropertyType = typeof(SPFieldUserValue) })
                .Column(new ColumnDefinition { DisplayName = "Кем изменено", InternalName = "Editor", PropertyType = typeof(SPFieldUserValue) })
                .Column(new ColumnDefinition { DisplayName = "Создано", InternalName = "Created", PropertyType = typeof(DateTime) });
        }

        /// <summary>
        /// Steps are chained by version: each Upgrade(from, to) starts at the version the previous
        /// one ends with, so a new step has to be added as 6→7 after the last one.
        /// </summary>
        private void ConfigureUpgrade(DataModel dataModel)
        {
            // The library is created before the three files are added to it. The files are read
            // from templatesFolder on the server's file system, so the feature's TemplateFiles
            // folder must be deployed there.
            dataModel.Module(MODULE_NAME_SUPPORT)
                .Upgrade(0, 1, "")
                .Do(new CreateList { InternalName = "SupportTemplateLibrary", IsOnQuickLaunch = false, ListTemplateType = SPListTemplateType.DocumentLibrary, Title = "SupportTemplateLibrary", Description = "Библиотека шаблонов модуля Заявки в службу поддержки" })
                .Do(new AddFileToDocumentLibrary { FileFullPath = Path.Combine(templatesFolder, "NewOrderTemplate.cshtml"), FileName = "NewOrderTemplate.cshtml", LibInternalName = "SupportTemplateLibrary" })
                .Do(new AddFileToDocumentLibrary { FileFullPath = Path.Combine(templatesFolder, "UpdateOrderTemplate.cshtml"), FileName = "UpdateOrderTemplate.cshtml", LibInternalName = "SupportTemplateLibrary" })
                .Do(new AddFileToDocumentLibrary { FileFullPath = Path.Combine(templatesFolder, "DeleteOrderTemplate.cshtml"), FileName = "DeleteOrderTemplate.cshtml", LibInternalName = "SupportTemplateLibrary" });

            // Creates the two lists that ConfigureData describes. The request list is placed on
            // the quick launch and has grid editing turned off, while the priority list is hidden
            // from the quick launch.
            dataModel.Module(MODULE_NAME_SUPPORT)
                .Upgrade(1, 2, "")
                .Do(new CreateList { Title = LIST_TITLE_PRIORITY, InternalName = LIST_INTERNAL_NAME_PRIORITY, Description = "Срочность исполнения заявки", IsOnQuickLaunch = false, ListTemplateType = SPListTemplateType.GenericList })
                .Do(new CreateList { Title = LIST_TITLE_REQUESTS, InternalName = LIST_INTERNAL_NAME_REQUESTS, Description = LIST_TITLE_REQUESTS, IsOnQuickLaunch = true, ListTemplateType = SPListTemplateType.GenericList, DisableGridEditing = true });

            // The order of steps matters here. The Priority lookup needs Support_Priority from
            // step 1→2, and each SetFieldRequired call comes after its column exists. With
            // Cascade, deleting a priority item also deletes the requests that point to it. Status
            // starts as "Создана" and is hidden on the new form, so new requests keep that default
            // and can only be changed on the edit form.
            dataModel.Module(MODULE_NAME_SUPPORT)
                .Upgrade(2, 3, "")
                .Do(new AddNoteColumnToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, DisplayName = "Описание задачи или проблемы", InternalName = "Task_Description" })
                .Do(new AddNoteColumnToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, DisplayName = "Исходные данные (условия)", InternalName = "Input_Data" })
                .Do(new AddLookupColumnToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, DisplayName = LIST_TITLE_PRIORITY, InternalName = "Priority", LookupListInternalName = LIST_INTERNAL_NAME_PRIORITY, IsMultipleValue = false, LookupListFieldName = "Title", RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.Cascade })
                .Do(new AddChoiceColumnToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, DisplayName = "Статус", InternalName = "Status", ChoiceList = new string[] { "Создана", "В работе", "Отклонена", "Исполнена" }, DefaultValue = "Создана", ShowInEditForm = true, ShowInNewForm = false })
                .Do(new AddNoteColumnToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, DisplayName = "Комментарий", InternalName = "Comments" })
                .Do(new RenameListColumn { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, InternalName = "Title", NewDisplayName = "Тема" })
                .Do(new RenameListColumn { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, InternalName = "Editor", NewDisplayName = "Исполнитель" })
                .Do(new SetFieldRequired { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, InternalName = "Priority", IsReqired = true })
                .Do(new SetFieldRequired { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, InternalName = "Task_Description", IsReqired = true })
                .Do(new SetFieldRequired { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, InternalName = "Input_Data", IsReqired = true });


            // Each status view filters on the exact choice text set in step 2→3, so renaming a
            // choice would leave its view empty. "My_Requests" becomes the default view and shows
            // only the current user's own requests.
            dataModel.Module(MODULE_NAME_SUPPORT)
                .Upgrade(3, 4, "")
                .Do(new SetDefaultViewColumnInOrder { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, InternalNames = new string[] { "ID", "Title", "Author", "Created", "Status", "Priority", "Task_Description", "Input_Data" } })
                .Do(new AddViewToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, FieldsInternalNames = new string[] { "ID", "Title", "Created", "Status", "Priority", "Task_Description", "Input_Data" }, IsDefault = true, ViewInternalName = "My_Requests", DisplayName = "Мои заявки", ViewQuery = this.CreateQueryWhereAuthorIsCurrentUser() })
                .Do(new AddViewToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, FieldsInternalNames = new string[] { "ID", "Title", "Author", "Created", "Priority", "Task_Description", "Input_Data", "Comments" }, IsDefault = false, ViewInternalName = "Created_Requests", DisplayName = "Новые заявки", ViewQuery = this.CreateChoiceTextFilterQuery("Status", "Создана")})
                .Do(new AddViewToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, FieldsInternalNames = new string[] { "ID", "Title", "Author", "Created", "Editor", "Task_Description", "Input_Data", "Comments" }, IsDefault = false, ViewInternalName = "Done_Requests", DisplayName = "Исполненные заявки", ViewQuery = this.CreateChoiceTextFilterQuery("Status", "Исполнена") })
                .Do(new AddViewToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, FieldsInternalNames = new string[] { "ID", "Title", "Author", "Created", "Editor", "Task_Description", "Input_Data", "Comments" }, IsDefault = false, ViewInternalName = "Decline_Requests", DisplayName = "Отклоненные заявки", ViewQuery = this.CreateChoiceTextFilterQuery("Status", "Отклонена") })
                .Do(new AddViewToList { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, FieldsInternalNames = new string[] { "ID", "Title", "Author", "Created", "Editor", "Priority", "Task_Description", "Input_Data", "Comments" }, IsDefault = false, ViewInternalName = "Work_Requests", DisplayName = "Выполняющиеся заявки", ViewQuery = this.CreateChoiceTextFilterQuery("Status", "В работе") });


            // jQuery is added to the list views and to each form before the module's own edit and
            // new form scripts, which come last.
            dataModel.Module(MODULE_NAME_SUPPORT)
                .Upgrade(4, 5, "")
                .Do(new AddJavaScriptToAllListViews { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, ScriptPath = Constants.JavascriptFiles.js_jquery_min.GetDescription() })
                .Do(new AddJavaScriptToForm { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, PageType = PAGETYPE.PAGE_DISPLAYFORM, ScriptPath = Constants.JavascriptFiles.js_jquery_min.GetDescription() })
                .Do(new AddJavaScriptToForm { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, PageType = PAGETYPE.PAGE_EDITFORM, ScriptPath = Constants.JavascriptFiles.js_jquery_min.GetDescription() })
                .Do(new AddJavaScriptToForm { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, PageType = PAGETYPE.PAGE_NEWFORM, ScriptPath = Constants.JavascriptFiles.js_jquery_min.GetDescription() })
                .Do(new AddJavaScriptToForm { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, PageType = PAGETYPE.PAGE_EDITFORM, ScriptPath = "/_layouts/15/DALTEDOR.OrderToSupport/js/support_edit.js" })
                .Do(new AddJavaScriptToForm { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, PageType = PAGETYPE.PAGE_NEWFORM, ScriptPath = "/_layouts/15/DALTEDOR.OrderToSupport/js/support_new.js" });

            // Adds the requests scripts to every list view. A Content Editor web part carries the
            // script from RibbonService, which hides the standard list ribbon for the list titled
            // LIST_TITLE_REQUESTS using the given tab id.
            dataModel.Module(MODULE_NAME_SUPPORT)
                .Upgrade(5, 6, "")
                .Do(new AddJavaScriptToAllListViews { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, ScriptPath = "/_layouts/15/DALTEDOR.OrderToSupport/js/requests.js" })
                .Do(new AddJavaScriptToAllListViews { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, ScriptPath = Constants.JavascriptFiles.js_requests_min.GetDescription() })
                .Do(new AddContentEditorWebPartToAllListViews { ListInternalName = LIST_INTERNAL_NAME_REQUESTS, Content = RibbonService.GetHideStandardListRibbonScript(LIST_TITLE_REQUESTS, "Ribbon.SupportRequestsListTab") });
        }

        /// <summary>
        /// Builds an equality filter on a choice column. For example, ("Status", "Исполнена") keeps
        /// only requests whose Status is exactly that choice.
        /// </summary>
        private Query CreateChoiceTextFilterQuery(string fieldInternalName, string fieldValue)
        {
            return new Query
            {
                Where = new Filter(FilterType.Eq, fieldInternalName, fieldValue, FilterValueType.Choice)
            };
        }

        /// <summary>
        /// Filters on Author with FilterType.Membership1 and the CAML UserID token. SharePoint
        /// fills in the token with the current user's integer ID when the view runs, so each user
        /// sees their own requests.
        /// </summary>
        private Query CreateQueryWhereAuthorIsCurrentUser()
        {
            return new Query
            {
                Where = new Filter(FilterType.Membership1, "Author", "<UserID Type=\"Integer\" />", FilterValueType.UserMulti)
            };
        }
    }
}
