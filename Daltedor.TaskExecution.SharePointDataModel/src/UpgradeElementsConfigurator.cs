/*
 * Declares the SharePoint structure for task assignments as an ordered series of upgrade actions
 * registered on the module named by DataModelConfigurator.ModuleName. It covers the main task list
 * with its columns, views, page web parts, form scripts and styles, a hidden list for redirected
 * tasks, a status-transition rules list seeded with items, and a hidden document library for
 * notification templates. Configure registers everything in source order. Later actions refer back
 * to earlier ones through shared strings such as column internal names, view titles, page URLs and
 * web part titles, so those values must stay in step. The private helpers build the CAML
 * conditions and calendar settings the views use. TaskStatus descriptions serve as the stored
 * status text everywhere: choice entries, formula literals, filter values and rule items all come
 * from GetDescription.
 */
namespace Daltedor.TaskExecution.SharePointDataModel
{
    #region

    using System.Collections.Generic;
    using System.Linq;
    using System.Web.UI.WebControls.WebParts;

    using Microsoft.SharePoint;

    using DALTEDOR.Caml;
    using DALTEDOR.Core;
    using DALTEDOR.Core.Constants;
    using DALTEDOR.SharePoint.Interoperation.Constants;
    using DALTEDOR.SharePoint.Interoperation.Entity;
    using DALTEDOR.SharePoint.Interoperation.Service;
    using DALTEDOR.SharePointDataModel;
    using DALTEDOR.SharePointDataModel.UpgradeElements;

    using Daltedor.TaskExecution.Core;
    using static Daltedor.TaskExecution.Core.Fields;
    using static Daltedor.TaskExecution.Core.Lists;

    #endregion

    /// <summary>
    /// Holds no fields. Each call to Configure registers the whole set of actions again on the
    /// DataModel it receives.
    /// </summary>
    public class UpgradeElementsConfigurator
    {
        /// <summary>
        /// The first chain creates the task list's columns. Status takes its choices from the
        /// TaskStatus values and defaults to Assigned. It is hidden on the new and edit forms, so
        /// new tasks start as Assigned. Both calculated columns map Status through nested ЕСЛИ, the
        /// IF function, with ; separating arguments. StatusAsNumber gives Assigned 1, InWork 2,
        /// Redirected 3, Canceled 4 and Completed 5, as text. SortOrderByStatus gives Canceled 1,
        /// Completed 2, InWork 3, Redirected 4 and Assigned 5, as a number. Any other value gives
        /// 0. Placeholder {5} is Status's display name, so renaming that column leaves the formulas
        /// pointing at the old name.
        /// </summary>
        public void Configure(DataModel dataModel)
        {
            // Создание списка "Поручения"
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new CreateList
                {
                    Title = TaskExecutionList.Title,
                    InternalName = TaskExecutionList.InternalName,
                    Description = TaskExecutionList.Description,
                    IsOnQuickLaunch = true,
                    ListTemplateType = SPListTemplateType.GenericList
                });

            // Дата постановки поручения
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddDateTimeColumnToList
                {
                    ListInternalName = TaskExecutionList.InternalName,
                    InternalName = TaskCreated.InternalName,
                    DisplayName = TaskCreated.DisplayName,
                    IsTodayDefaultValue = true,
                    DateFormat = SPDateTimeFieldFormatType.DateOnly
                }).Do(
                    new AddDateTimeColumnToList
                    {
                        ListInternalName = TaskExecutionList.InternalName,
                        InternalName = DueDate.InternalName,
                        DisplayName = DueDate.DisplayName,
                        DateFormat = SPDateTimeFieldFormatType.DateOnly
                    }).Do(
                        new AddUserColumnToList
                        {
                            ListInternalName = TaskExecutionList.InternalName,
                            InternalName = AssignedTo.InternalName,
                            DisplayName = AssignedTo.DisplayName,
                            AllowGroupSelection = true,
                            IsMultipleValue = true
                        }).Do(
                            new AddChoiceColumnToList
                            {
                                ListInternalName = TaskExecutionList.InternalName,
                                InternalName = Status.InternalName,
                                DisplayName = Status.DisplayName,
                                ChoiceList = EnumExtension.GetEnumValues<TaskStatus>().Select(e => e.GetDescription()).ToArray(),
                                DefaultValue = TaskStatus.Assigned.GetDescription(),
                                ShowInEditForm = false,
                                ShowInNewForm = false
                            }).Do(
                                new AddNoteColumnToList
                                {
                                    ListInternalName = TaskExecutionList.InternalName,
                                    InternalName = ExecutionNote.InternalName,
                                    DisplayName = ExecutionNote.DisplayName,
                                    RichText = true
                                }).Do(
                                    new AddNoteColumnToList
                                        {
                                            ListInternalName = TaskExecutionList.InternalName,
                                            InternalName = Body.InternalName,
                                            DisplayName = Body.DisplayName,
                                            RichText = true
                                        }).Do(
                                            new AddNoteColumnToList
                                                {
                                                    ListInternalName = TaskExecutionList.InternalName,
                                                    InternalName = TaskChainIds.InternalName,
                                                    DisplayName = TaskChainIds.DisplayName,
                                                    ShowInDisplayForm = false,
                                                    ShowInEditForm = false,
                                                    ShowInNewForm = false
                                                }).Do(
                                                    new AddBooleanColumnToList
                                                        {
                                                            ListInternalName = TaskExecutionList.InternalName,
                                                            InternalName = IsRedirectedTask.InternalName,
                                                            DisplayName = IsRedirectedTask.DisplayName,
                                                            ShowInDisplayForm = false,
                                                            ShowInEditForm = false,
                                                            ShowInNewForm = true,
                                                            DefaultValue = false
                                                        }).Do(
                                                            new AddCalculateColumnToList
                                                                {
                                                                    ListInternalName = TaskExecutionList.InternalName,
                                                                    InternalName = StatusAsNumber.InternalName,
                                                                    DisplayName = StatusAsNumber.DisplayName,
                                                                    Formula = string.Format(
                                                                        @"=ЕСЛИ({5}=""{0}"";1;
                                               ЕСЛИ({5}=""{1}"";2;
                                               ЕСЛИ({5}=""{2}"";3;
                                               ЕСЛИ({5}=""{3}"";4;
                                               ЕСЛИ({5}=""{4}"";5;0)))))",
                                                                        TaskStatus.Assigned.GetDescription(),
                                                                        TaskStatus.InWork.GetDescription(),
                                                                        TaskStatus.Redirected.GetDescription(),
                                                                        TaskStatus.Canceled.GetDescription(),
                                                                        TaskStatus.Completed.GetDescription(),
                                                                        Status.DisplayName),
                                                                    OutputType = SPFieldType.Text,
                                                                    ShowInDisplayForm = false,
                                                                    ShowInEditForm = false,
                                                                    ShowInNewForm = false
                                                                }).Do(
                                                                    new AddUrlColumnToList
                                                                    {
                                                                        ListInternalName =
                                                                            TaskExecutionList
                                                                            .InternalName,
                                                                        InternalName = DocumentLink.InternalName,
                                                                        DisplayName = DocumentLink.DisplayName,
                                                                        SPUrlFieldFormatType =
                                                                            SPUrlFieldFormatType
                                                                            .Hyperlink
                                                                    }).Do(
                                                                        new AddCalculateColumnToList
                                                                        {
                                                                            ListInternalName =
                                                                                TaskExecutionList
                                                                                .InternalName,
                                                                            InternalName = SortOrderByStatus.InternalName,
                                                                            DisplayName = SortOrderByStatus.DisplayName,
                                                                            OutputType = SPFieldType.Number,
                                                                            Formula = string.Format(
                                                                                @"=ЕСЛИ({5}=""{0}"";1;
                                               ЕСЛИ({5}=""{1}"";2;
                                               ЕСЛИ({5}=""{2}"";3;
                                               ЕСЛИ({5}=""{3}"";4;
                                               ЕСЛИ({5}=""{4}"";5;0)))))",
                                                                                TaskStatus.Canceled.GetDescription(),
                                                                                TaskStatus.Completed.GetDescription(),
                                                                                TaskStatus.InWork.GetDescription(),
                                                                                TaskStatus.Redirected.GetDescription(),
                                                                                TaskStatus.Assigned.GetDescription(),
                                                                                Status.DisplayName),
                                                                            ShowInDisplayForm = false,
                                                                            ShowInEditForm = false,
                                                                            ShowInNewForm = false
                                                                        });

            // Changes only the display names of the columns addressed by TaskTitle and TaskAuthor.
            // Their internal names stay as they were, so views, filters and form ordering that
            // address columns by internal name are unaffected by the rename.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new RenameListColumn
                {
                    ListInternalName = TaskExecutionList.InternalName,
                    InternalName = TaskTitle.InternalName,
                    NewDisplayName = TaskTitle.DisplayName
                }).Do(
                    new RenameListColumn
                    {
                        ListInternalName = TaskExecutionList.InternalName,
                        InternalName = TaskAuthor.InternalName,
                        NewDisplayName = TaskAuthor.DisplayName
                    });

            #region Страница "Мои поручения"

            // Creates the default view of the task list, titled with the list's own title. Its
            // query comes from FilterTasksByAssignedToPersonQuery, which sorts on
            // SortOrderByStatus, so that column must already exist from the first chain. The
            // internal name "MyTasks" also appears as MyTasks.aspx in the page URL the next block
            // edits. Changing one therefore means changing the other. StatusAsNumber is placed as
            // the first column, ahead of the title link.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddViewToList
                {
                    ListInternalName = TaskExecutionList.InternalName,
                    ViewInternalName = "MyTasks",
                    DisplayName = TaskExecutionList.Title,
                    FieldsInternalNames = new[]
                                          {
                                              StatusAsNumber.InternalName,
                                              SPColumns.LinkTitleNoMenu.InternalName,
                                              ExecutionNote.InternalName,
                                              DueDate.InternalName,
                                              TaskCreated.InternalName,
                                              SPColumns.Author.InternalName,
                                              AssignedTo.InternalName,
                                              DocumentLink.InternalName,
                                              Body.InternalName
                                          },
                    IsDefault = true,
                    ViewQuery = FilterTasksByAssignedToPersonQuery()
                });
            // Adjusts the list web part titled "Поручения" on MyTasks.aspx: the view selector menu
            // is disabled, the chrome is set to border only, and in-place search is switched off.
            // Each action locates the web part by page URL plus title, so the title must match the
            // web part's title exactly. The same three settings are repeated for TaskArchive.aspx
            // further down.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new SetXsltListWebPartViewSelectorMenu
                {
                    DisableViewSelectorMenu = true,
                    PageRelativeUrl = TaskExecutionList.Url + "/MyTasks.aspx",
                    WebPartTitle = "Поручения"
                }).Do(
                    new SetWebPartChromeType
                    {
                        PageUrl = TaskExecutionList.Url + "/MyTasks.aspx",
                        WebPartTitle = "Поручения",
                        PartChromeType = PartChromeType.BorderOnly
                    }).Do(
                        new SetXsltListViewWebPartInplaceSeacrh
                        {
                            PageRelativeUrl = TaskExecutionList.Url + "/MyTasks.aspx",
                            WebPartTitle = "Поручения",
                            InplaceSearchEnabled = false
                        });

            #endregion

            #region Страница "Архив задач"

            // Adds the archive view with the same nine columns as MyTasks, but not as the default
            // view. It is filtered by TaskArchiveQuery to Canceled and Completed tasks. Its query
            // has no sort order. The internal name "TaskArchive" is repeated in the page URL used
            // by the next block.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddViewToList
                {
                    ListInternalName = TaskExecutionList.InternalName,
                    ViewInternalName = "TaskArchive",
                    DisplayName = "Архив задач",
                    FieldsInternalNames = new[]
                                          {
                                              StatusAsNumber.InternalName,
                                              SPFields.LinkTitleNoMenu.InternalName,
                                              ExecutionNote.InternalName,
                                              DueDate.InternalName,
                                              TaskCreated.InternalName,
                                              SPFields.Author.InternalName,
                                              AssignedTo.InternalName,
                                              DocumentLink.InternalName,
                                              Body.InternalName
                                          },
                    ViewQuery = TaskArchiveQuery()
                });

            // Applies the same three web part settings as for MyTasks.aspx to TaskArchive.aspx. It
            // then adds a quick launch link to that page under the title "Архив задач", matching
            // the view's display name. The web part title "Поручения" must match the title of the
            // archive page's list web part for these lookups to find it.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new SetXsltListWebPartViewSelectorMenu
                {
                    DisableViewSelectorMenu = true,
                    PageRelativeUrl = TaskExecutionList.Url + "/TaskArchive.aspx",
                    WebPartTitle = "Поручения"
                }).Do(
                    new SetWebPartChromeType
                    {
                        PageUrl = TaskExecutionList.Url + "/TaskArchive.aspx",
                        WebPartTitle = "Поручения",
                        PartChromeType = PartChromeType.BorderOnly
                    }).Do(
                        new SetXsltListViewWebPartInplaceSeacrh
                        {
                            PageRelativeUrl = TaskExecutionList.Url + "/TaskArchive.aspx",
                            WebPartTitle = "Поручения",
                            InplaceSearchEnabled = false
                        }).Do(
                            new AddNavigationNodeToQuickLaunch
                            {
                                NavigationUrl = TaskExecutionList.Url + "/TaskArchive.aspx",
                                NodeTitle = "Архив задач",
                                AddWithoutParent = true
                            });

            #endregion

            #region Страничка "Связанные поручения"

            // Creates the unpaged view that the display form embeds to show related tasks. It gets
            // no ViewQuery at creation. ChangeListViewQuery sets the query afterwards as a CAML
            // string and locates the view by the title "Связанные поручения". That title must
            // equal the DisplayName above, or the query change would target a different or missing
            // view.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddViewToList
                {
                    ListInternalName = TaskExecutionList.InternalName,
                    ViewInternalName = "TasksChain",
                    DisplayName = "Связанные поручения",
                    Paged = false,
                    FieldsInternalNames = new[]
                                          {
                                              StatusAsNumber.InternalName,
                                              SPFields.LinkTitleNoMenu.InternalName,
                                              ExecutionNote.InternalName,
                                              DueDate.InternalName,
                                              TaskCreated.InternalName,
                                              SPFields.Author.InternalName,
                                              AssignedTo.InternalName,
                                              DocumentLink.InternalName,
                                              Body.InternalName
                                          }
                }).Do(
                    new ChangeListViewQuery
                    {
                        ListInternalName = TaskExecutionList.InternalName,
                        ListViewTitle = "Связанные поручения",
                        Query = FilterTasksByTasksChainIdsQuery()
                    });

            // Adds a calendar view named "Календарь". GetCalendarViewParameters places each task
            // on its due date and applies the same assigned-to-person filter as the default view.
            // This display name is also how the TaskExecutionCalendar.js registration further down
            // finds the view, so the two strings must stay equal.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddCalendarViewToList
                {
                    ListInternalName = TaskExecutionList.InternalName,
                    ViewInternalName = "TaskExecutionCalendar",
                    ViewDisplayName = "Календарь",
                    ViewParameters = GetCalendarViewParameters()
                });

            // Sets the order of fields on the list forms. Only these eight columns are named.
            // Status is among them even though it is hidden on the new and edit forms, so its
            // position matters for the display form. The other columns created above are left out
            // of the order.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new ReorderFieldsInListForms
                {
                    ListInternalName = TaskExecutionList.InternalName,
                    InternalNames = new[]
                                    {
                                        TaskTitle.InternalName,
                                        TaskCreated.InternalName,
                                        DueDate.InternalName,
                                        AssignedTo.InternalName,
                                        Status.InternalName,
                                        Body.InternalName,
                                        ExecutionNote.InternalName,
                                        DocumentLink.InternalName
                                    }
                });

            // Embeds the "Связанные поручения" view as a web part in zone "Main" at index 10 of
            // the list's DispForm.aspx. It then tunes that web part: toolbar type, no view
            // selector menu, title-only chrome, no Save As New View button and no in-place search.
            // Every follow-up action finds the web part by the same title. The block after it
            // binds a TaskChainIds parameter on this web part and connects the form's row provider
            // to it. That lets the view's "{TaskChainIds}" filter receive the value of the task
            // shown in the form.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddViewToPage
                {
                    SourceListInternalName = TaskExecutionList.InternalName,
                    DestPageRelativeUrl = TaskExecutionList.Url + "/DispForm.aspx",
                    ListViewTitle = "Связанные поручения",
                    DestZoneIndex = 10,
                    DestZoneName = "Main",
                    WebPartTitle = "Связанные поручения"
                }).Do(
                    new SetXsltListViewWebPartToolbarType
                    {
                        PageRelativeUrl = TaskExecutionList.Url + "/DispForm.aspx",
                        WebPartTitle = "Связанные поручения",
                    }).Do(
                        new SetXsltListWebPartViewSelectorMenu
                        {
                            DisableViewSelectorMenu = true,
                            PageRelativeUrl = TaskExecutionList.Url + "/DispForm.aspx",
                            WebPartTitle = "Связанные поручения"
                        }).Do(
                            new SetWebPartChromeType
                            {
                                PageUrl = TaskExecutionList.Url + "/DispForm.aspx",
                                WebPartTitle = "Связанные поручения",
                                PartChromeType = PartChromeType.TitleOnly
                            }).Do(
                                new SetXsltListViewWebPartSaveAsNewViewButton
                                {
                                    PageRelativeUrl = TaskExecutionList.Url + "/DispForm.aspx",
                                    WebPartTitle = "Связанные поручения",
                                    DisableSaveAsNewViewButton = true
                                }).Do(
                                    new SetXsltListViewWebPartInplaceSeacrh
                                    {
                                        PageRelativeUrl = TaskExecutionList.Url + "/DispForm.aspx",
                                        WebPartTitle = "Связанные поручения",
                                        InplaceSearchEnabled = false
                                    });

            // Свзять вебпарт с TaskChainIds на странице с тем же полем формы
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddParameterBindingXsltListViewWebParts
                {
                    XsltListViewWebPartTitle = "Связанные поручения",
                    PageRelativeUrl = TaskExecutionList.Url + "/DispForm.aspx",
                    ParameterBindingName = TaskChainIds.InternalName,
                    Location = ParameterBindingLocation.None
                }).Do(
                    //соединить провайдер со списком в связанных поручениях
                    new AddMultipleFilterWebPartsConnection
                    {
                        ConnectionProviderID = "ListFormRowProvider_WPQ_",
                        DestPageRelativeUrl = TaskExecutionList.Url + "/DispForm.aspx",
                        FieldNames = new[] { TaskChainIds.InternalName },
                        FilterParameters = new[] { TaskChainIds.InternalName },
                        ListViewWebpartTitle = "Связанные поручения",
                        ConsumerType = ConsumerConnectionPointIDs.Filter
                    });

            #endregion

            #region Javascript

            // Attaches scripts and one stylesheet to the display, new and edit forms. For each
            // form, jQuery 1.10.2 is chained first, before the shared DALTEDOR script, the jsTree
            // files and the form scripts that build on it. TaskDispForm.js goes only on the
            // display form and TaskCreateForm.js only on the new form. The edit form takes its
            // jsTree core path from the JavascriptFiles.JstreeCoreCoreJs description, while the
            // new form names a jsTree file directly. FormsViewStyle.css is linked on all three
            // forms.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddJavaScriptToForm
                {
                    ScriptPath = "/_layouts/15/jQuery/jquery-1.10.2.min.js",
                    PageType = PAGETYPE.PAGE_DISPLAYFORM,
                    ListInternalName = TaskExecutionList.InternalName,
                    UseWebRelativeURL = true
                }).Do(
                    new AddJavaScriptToForm
                    {
                        ScriptPath = "/_layouts/15/DALTEDOR.JavaScript2013/DALTEDOR.Javascript.js",
                        PageType = PAGETYPE.PAGE_DISPLAYFORM,
                        ListInternalName = TaskExecutionList.InternalName,
                        UseWebRelativeURL = true
                    }).Do(
                        new AddJavaScriptToForm
                        {
                            ScriptPath = "/_layouts/15/Daltedor.TaskExecution/js/TaskDispForm.js",
                            PageType = PAGETYPE.PAGE_DISPLAYFORM,
                            ListInternalName = TaskExecutionList.InternalName,
                            UseWebRelativeURL = true
                        }).Do(
                            new AddJavaScriptToForm
                            {
                                ScriptPath = "/_layouts/15/jQuery/jquery-1.10.2.min.js",
                                PageType = PAGETYPE.PAGE_NEWFORM,
                                ListInternalName = TaskExecutionList.InternalName,
                                UseWebRelativeURL = true
                            }).Do(
                                new AddJavaScriptToForm
                                {
                                    ScriptPath = "/_layouts/15/Daltedor.TaskExecution/js/TaskCreateForm.js",
                                    PageType = PAGETYPE.PAGE_NEWFORM,
                                    ListInternalName = TaskExecutionList.InternalName,
                                    UseWebRelativeURL = true
                                }).Do(
                                    new AddJavaScriptToForm
                                    {
                                        ScriptPath = "/_layouts/15/jQuery/jstree/jquery.jstree.js",
                                        PageType = PAGETYPE.PAGE_NEWFORM,
                                        ListInternalName = TaskExecutionList.InternalName,
                                        UseWebRelativeURL = true
                                    }).Do(
                                        new AddJavaScriptToForm
                                        {
                                            ScriptPath = "/_layouts/15/DALTEDOR.JavaScript2013/DALTEDOR.Javascript.js",
                                            PageType = PAGETYPE.PAGE_NEWFORM,
                                            ListInternalName = TaskExecutionList.InternalName,
                                            UseWebRelativeURL = true
                                        }).Do(
                                            new AddJavaScriptToForm
                                            {
                                                ScriptPath =
                                                    "/_layouts/15/Daltedor.TaskExecution/js/jquery.jstree.docstore.js",
                                                PageType = PAGETYPE.PAGE_NEWFORM,
                                                ListInternalName = TaskExecutionList.InternalName,
                                                UseWebRelativeURL = true
                                            }).Do(
                                                new AddCssLinkToForm
                                                {
                                                    SrcPath =
                                                        "/_layouts/15/DALTEDOR.TaskExecution/css/FormsViewStyle.css",
                                                    PageType = PAGETYPE.PAGE_NEWFORM,
                                                    ListInternalName = TaskExecutionList.InternalName,
                                                    UseWebRelativeURL = true
                                                }).Do(
                                                    new AddJavaScriptToForm
                                                    {
                                                        ScriptPath = "/_layouts/15/jQuery/jquery-1.10.2.min.js",
                                                        PageType = PAGETYPE.PAGE_EDITFORM,
                                                        ListInternalName = TaskExecutionList.InternalName,
                                                        UseWebRelativeURL = true
                                                    }).Do(
                                                        new AddJavaScriptToForm
                                                        {
                                                            ScriptPath =
                                                                "/_layouts/15/DALTEDOR.JavaScript2013/DALTEDOR.Javascript.js",
                                                            PageType = PAGETYPE.PAGE_EDITFORM,
                                                            ListInternalName = TaskExecutionList.InternalName,
                                                            UseWebRelativeURL = true
                                                        }).Do(
                                                            new AddJavaScriptToForm
                                                            {
                                                                ScriptPath =
                                                                    JavascriptFiles.JstreeCoreCoreJs.GetDescription(),
                                                                PageType = PAGETYPE.PAGE_EDITFORM,
                                                                ListInternalName = TaskExecutionList.InternalName,
                                                                UseWebRelativeURL = true
                                                            }).Do(
                                                                new AddJavaScriptToForm
                                                                {
                                                                    ScriptPath =
                                                                        "/_layouts/15/Daltedor.TaskExecution/js/jquery.jstree.docstore.js",
                                                                    PageType = PAGETYPE.PAGE_EDITFORM,
                                                                    ListInternalName = TaskExecutionList.InternalName,
                                                                    UseWebRelativeURL = true
                                                                }).Do(
                                                                    new AddCssLinkToForm
                                                                    {
                                                                        SrcPath =
                                                                            "/_layouts/15/DALTEDOR.TaskExecution/css/FormsViewStyle.css",
                                                                        PageType = PAGETYPE.PAGE_EDITFORM,
                                                                        ListInternalName =
                                                                            TaskExecutionList
                                                                            .InternalName,
                                                                        UseWebRelativeURL = true
                                                                    }).Do(
                                                                        new AddCssLinkToForm
                                                                        {
                                                                            SrcPath =
                                                                                "/_layouts/15/DALTEDOR.TaskExecution/css/FormsViewStyle.css",
                                                                            PageType = PAGETYPE.PAGE_DISPLAYFORM,
                                                                            ListInternalName =
                                                                                TaskExecutionList
                                                                                .InternalName,
                                                                            UseWebRelativeURL = true
                                                                        });

            // Adds jQuery, the shared DALTEDOR script and TaskListView.js to the task list's
            // views. TaskExecutionCalendar.js is added only to the view titled "Календарь", which
            // must equal the calendar view's ViewDisplayName and must already be created by the
            // earlier block. These view actions use AddWebServerRelativeUrl, where the form
            // actions use UseWebRelativeURL.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddJavaScriptToAllListViews
                {
                    ScriptPath =
                        "/_layouts/15/jQuery/jquery-1.10.2.min.js",
                    ListInternalName =
                        TaskExecutionList
                        .InternalName,
                    AddWebServerRelativeUrl = true
                }).Do(
                    new AddJavaScriptToAllListViews
                    {
                        ScriptPath =
                            "/_layouts/15/DALTEDOR.JavaScript2013/DALTEDOR.Javascript.js",
                        ListInternalName =
                            TaskExecutionList
                            .InternalName,
                        AddWebServerRelativeUrl = true
                    }).Do(
                        new AddJavaScriptToAllListViews
                        {
                            ScriptPath =
                                "/_layouts/15/Daltedor.TaskExecution/js/TaskListView.js",
                            ListInternalName =
                                TaskExecutionList
                                .InternalName,
                            AddWebServerRelativeUrl = true
                        }).Do(
                            new AddJavaScriptToListView
                            {
                                ScriptPath =
                                    "/_layouts/15/Daltedor.TaskExecution/js/TaskExecutionCalendar.js",
                                ListInternalName =
                                    TaskExecutionList
                                    .InternalName,
                                ViewTitle = "Календарь"
                            });

            #endregion

            #region Home Page

            // Makes the task list's URL the site's home page. The list's default view is MyTasks,
            // created with IsDefault above.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new SetHomePage { WebRelativeURL = TaskExecutionList.Url });

            #endregion

            #region Список "Переназначенные задачи"

            // Creates the generic list for redirected tasks. It is hidden, kept off quick launch,
            // and has read and write security set to all users. Its only added column is
            // ParentTaskChainIds below.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new CreateList
                {
                    Title = RedirectedTaskList.Title,
                    InternalName = RedirectedTaskList.InternalName,
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList,
                    IsHidden = true,
                    ReadSecurity = ListReadSecurity.AllUsers,
                    WriteSecurity = ListWriteSecurity.AllUsers
                });

            // Adds a plain-text note column to the redirected-task list. Unlike the other columns,
            // its display name is a literal rather than a value from the field constant.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddNoteColumnToList
                {
                    ListInternalName = RedirectedTaskList.InternalName,
                    InternalName = ParentTaskChainIds.InternalName,
                    DisplayName = "Родительские задачи",
                    RichText = false
                });

            #endregion

            // Links ListViewStyle.css into the task list's views, alongside the scripts added to
            // them above.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddCSSToAllListViews
                {
                    CSSPath = "/_layouts/15/Daltedor.TaskExecution/css/ListViewStyle.css",
                    ListInternalName = TaskExecutionList.InternalName,
                    UseWebRelativeURL = true
                });

            #region Список "Правила смены статуса задачи"

            // Creates the generic list that stores allowed status transitions. It is visible but
            // off quick launch, with read and write security set to all users. Its column setup
            // and seed items follow.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new CreateList
                {
                    Title = TaskStatusChangeRules.Title,
                    InternalName = TaskStatusChangeRules.InternalName,
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList,
                    ReadSecurity = ListReadSecurity.AllUsers,
                    WriteSecurity = ListWriteSecurity.AllUsers,
                });

            // Adds CanBeChangedTo, a required multi-choice column whose choices are the TaskStatus
            // descriptions. It then renames the Title column through TaskStatusChangeRulesTitle
            // and hides that column on the edit form. As a result, the source status a rule item
            // describes can be entered when the item is created but not edited in the edit form
            // afterwards. The toolbar action locates the AllItems.aspx web part by the title
            // "Правила смены статуса задач".
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddChoiceColumnToList
                {
                    ListInternalName = TaskStatusChangeRules.InternalName,
                    InternalName = CanBeChangedTo.InternalName,
                    DisplayName = CanBeChangedTo.DisplayName,
                    ChoiceList = EnumExtension.GetEnumValues<TaskStatus>().Select(e => e.GetDescription()).ToArray(),
                    DefaultValue = TaskStatus.Assigned.GetDescription(),
                    IsMultiChoice = true,
                    Required = true
                }).Do(
                    new RenameListColumn
                    {
                        ListInternalName = TaskStatusChangeRules.InternalName,
                        InternalName = TaskStatusChangeRulesTitle.InternalName,
                        NewDisplayName = TaskStatusChangeRulesTitle.DisplayName
                    }).Do(
                        new HideFieldInForm
                        {
                            ListInternalName = TaskStatusChangeRules.InternalName,
                            InternalName = TaskStatusChangeRulesTitle.InternalName,
                            FormType = PAGETYPE.PAGE_EDITFORM
                        }).Do(
                            new SetXsltListViewWebPartToolbarType
                            {
                                WebPartTitle = "Правила смены статуса задач",
                                PageRelativeUrl = TaskStatusChangeRules.Url + "/AllItems.aspx",
                            });

            // Seeds one rule item per status. Title holds the source status description, and
            // CanBeChangedTo holds the allowed targets as a single comma-joined string. Assigned
            // may move to Completed, Canceled, Redirected or InWork. Redirected may move to
            // Completed, Canceled, Assigned or InWork. InWork may move to Completed or Canceled.
            // Completed and Canceled get string.Empty, so they list no allowed target. A new
            // TaskStatus value would appear among the choices automatically but would have no rule
            // item unless one is added here.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new AddListItem
                    {
                        ListInternalName = TaskStatusChangeRules.InternalName,
                        FieldInternalNameToValueDict =
                            new Dictionary<string, object>
                                {
                                    {
                                        TaskStatusChangeRulesTitle.InternalName,
                                        TaskStatus.Assigned.GetDescription()
                                    },
                                    {
                                        CanBeChangedTo.InternalName,
                                        string.Join(
                                            ",",
                                            TaskStatus.Completed.GetDescription(),
                                            TaskStatus.Canceled.GetDescription(),
                                            TaskStatus.Redirected.GetDescription(),
                                            TaskStatus.InWork.GetDescription())
                                    }
                                }
                    }).Do(
                        new AddListItem
                            {
                                ListInternalName = TaskStatusChangeRules.InternalName,
                                FieldInternalNameToValueDict =
                                    new Dictionary<string, object>
                                        {
                                            {
                                                TaskStatusChangeRulesTitle.InternalName,
                                                TaskStatus.Completed.GetDescription()
                                            },
                                            { CanBeChangedTo.InternalName, string.Empty }
                                        }
                            }).Do(
                                new AddListItem
                                    {
                                        ListInternalName = TaskStatusChangeRules.InternalName,
                                        FieldInternalNameToValueDict =
                                            new Dictionary<string, object>
                                                {
                                                    {
                                                        TaskStatusChangeRulesTitle.InternalName,
                                                        TaskStatus.Canceled.GetDescription()
                                                    },
                                                    { CanBeChangedTo.InternalName, string.Empty }
                                                }
                                    }).Do(
                                        new AddListItem
                                            {
                                                ListInternalName = TaskStatusChangeRules.InternalName,
                                                FieldInternalNameToValueDict =
                                                    new Dictionary<string, object>
                                                        {
                                                            {
                                                                TaskStatusChangeRulesTitle
                                                                    .InternalName,
                                                                TaskStatus.Redirected
                                                                          .GetDescription()
                                                            },
                                                            {
                                                                CanBeChangedTo.InternalName,
                                                                string.Join(
                                                                    ",",
                                                                    TaskStatus.Completed
                                                                              .GetDescription(),
                                                                    TaskStatus
                                                                        .Canceled
                                                                        .GetDescription(),
                                                                    TaskStatus.Assigned
                                                                              .GetDescription(),
                                                                    TaskStatus.InWork
                                                                              .GetDescription())
                                                            }
                                                        }
                                            }).Do(
                                                new AddListItem
                                                    {
                                                        ListInternalName = TaskStatusChangeRules.InternalName,
                                                        FieldInternalNameToValueDict =
                                                            new Dictionary<string, object>
                                                                {
                                                                    {
                                                                        TaskStatusChangeRulesTitle
                                                                            .InternalName,
                                                                        TaskStatus.InWork
                                                                                  .GetDescription()
                                                                    },
                                                                    {
                                                                        CanBeChangedTo
                                                                            .InternalName,
                                                                        string.Join(
                                                                            ",",
                                                                            TaskStatus
                                                                                .Completed
                                                                                .GetDescription(),
                                                                            TaskStatus
                                                                                .Canceled
                                                                                .GetDescription(
                                                                                    ))
                                                                    }
                                                                }
                                                    });

            #endregion

            #region Список "Уведомления о поручениях"

            // Creates a hidden list from the DocumentLibrary template, not GenericList, for task
            // notification templates. No columns or items are added to it here.
            dataModel.Module(DataModelConfigurator.ModuleName).Upgrade().Do(
                new CreateList
                    {
                        InternalName = TaskNotificationTemplates.InternalName,
                        Title = TaskNotificationTemplates.Title,
                        IsHidden = true,
                        ListTemplateType = SPListTemplateType.DocumentLibrary
                    });
            #endregion
        }

        /// <summary>
        /// Builds the default view's query from the assigned-to-person condition plus an ascending
        /// sort.
        /// </summary>
        private Query FilterTasksByAssignedToPersonQuery()
        {
            Query query = new Query();

            query.Where = FilterTasksByAssignedToPersonIExpression();
            // Sorts numerically on the calculated SortOrderByStatus column: Canceled 1, Completed
            // 2, InWork 3, Redirected 4, Assigned 5. For example, an InWork task (3) is listed
            // before an Assigned task (5). A status text outside the formula yields 0 and would be
            // listed before all of them.
            query.OrderBy.Add(
                new FieldReference { FieldInternalName = SortOrderByStatus.InternalName, SortOrder = SortOrder.Ascending });

            return query;
        }

        /// <summary>
        /// Builds the archive view's condition with no sort order, so the list's natural ordering
        /// applies.
        /// </summary>
        private Query TaskArchiveQuery()
        {
            Query query = new Query();

            // Here + joins alternatives, as it joins the separately commented branches in
            // FilterTasksByAssignedToPersonIExpression. A task with status Redirected matches
            // neither Eq filter and stays out of the archive.
            query.Where = CreateEqualStatusFilter(TaskStatus.Canceled) + CreateEqualStatusFilter(TaskStatus.Completed);

            return query;
        }

        /// <summary>
        /// Builds the condition shared by the MyTasks view and the calendar, so both select the
        /// same tasks.
        /// </summary>
        private IExpression FilterTasksByAssignedToPersonIExpression()
        {
            // C# gives * precedence over +, so the two Neq status filters attach only to the
            // Author filter. The result has three branches: tasks the current user authored that
            // are neither Canceled nor Completed, tasks with the user in AssignedTo, and tasks
            // whose AssignedTo holds one of the user's groups. The group branch is needed because
            // AssignedTo allows group selection and several values. A Canceled task the user only
            // authored drops out, while one assigned to the user stays. The null value with
            // FilterValueType.UserID compares against the current user instead of a fixed ID.
            IExpression expression = //by Author
                new Filter(FilterType.Eq, SPFields.Author.InternalName, null, FilterValueType.UserID) * CreateNotStatusFilter(TaskStatus.Canceled) * CreateNotStatusFilter(TaskStatus.Completed) + //By assigned to person
                    new Filter(FilterType.Eq, AssignedTo.InternalName, null, FilterValueType.UserID) + //By groups of the assigned person
                        new MembershipFilter(MembershipFilterType.CurrentUserGroups, AssignedTo.InternalName);

            return expression;
        }

        /// <summary>
        /// Returns text rather than a Query object because ChangeListViewQuery takes its Query as a
        /// CAML string, unlike AddViewToList's ViewQuery.
        /// </summary>
        private string FilterTasksByTasksChainIdsQuery()
        {
            Query query = new Query();
            // Both filters compare TaskChainIds with the "{TaskChainIds}" value supplied through
            // the parameter binding on DispForm.aspx. Contains keeps tasks whose chain ids include
            // the bound text, and Neq removes a task whose chain ids equal it exactly. The
            // placeholder is a fixed literal, while the binding is named from
            // TaskChainIds.InternalName. The two therefore line up only while that internal name
            // reads TaskChainIds.
            query.Where = new Filter(
                              FilterType.Contains,
                              TaskChainIds.InternalName,
                              new ParameterBindingValue { Value = "{TaskChainIds}" },
                              FilterValueType.Text) *
                          new Filter(
                              FilterType.Neq,
                              TaskChainIds.InternalName,
                              new ParameterBindingValue { Value = "{TaskChainIds}" },
                              FilterValueType.Text);
            // Serialises the query to CAML text here. The other views are handed Query objects
            // instead.
            return new SimpleCamlBuilder().BuildCaml(query);
        }

        /// <summary>
        /// Used only by the Author branch of the shared filter, to exclude finished tasks.
        /// </summary>
        private Filter CreateNotStatusFilter(TaskStatus status)
        {
            return CreateFilterByStatus(FilterType.Neq, status);
        }

        /// <summary>
        /// Used by the archive query, once per finished status.
        /// </summary>
        private Filter CreateEqualStatusFilter(TaskStatus status)
        {
            return CreateFilterByStatus(FilterType.Eq, status);
        }

        /// <summary>
        /// Compares Status as text with the status description, the same text stored as the choice
        /// value. Filters therefore match only while descriptions and stored choices agree.
        /// </summary>
        private Filter CreateFilterByStatus(FilterType filterType, TaskStatus status)
        {
            return new Filter(filterType, Status.InternalName, status.GetDescription(), FilterValueType.Text);
        }

        /// <summary>
        /// Both From and To point at DueDate, so each task shows as a single entry on its due date
        /// rather than as a span from TaskCreated.
        /// </summary>
        private CalendarViewParameters GetCalendarViewParameters()
        {
            CalendarViewParameters calendarViewParameters = new CalendarViewParameters();
            calendarViewParameters.ToFieldName = DueDate.InternalName;
            calendarViewParameters.FromFieldName = DueDate.InternalName;
            // Every day, week and month title and location slot shows the built-in Title column by
            // its literal internal name. That name is not changed by the display-name rename of
            // TaskTitle.
            calendarViewParameters.CalendarWeekTitleFieldName = "Title";
            calendarViewParameters.CalendarDayLocationFieldName = "Title";
            calendarViewParameters.CalendarDayTitleFieldName = "Title";
            calendarViewParameters.CalendarMonthTitleFieldName = "Title";
            calendarViewParameters.CalendarWeekLocationFieldName = "Title";
            calendarViewParameters.CalendarWeekTitleFieldName = "Title";
            calendarViewParameters.TitleFieldName = "Title";
            calendarViewParameters.CalendarPresentation = DateTimeValues.Announcements;
            // Reuses the MyTasks condition without its sort order, so the calendar lists the same
            // tasks as the default view.
            calendarViewParameters.Filter = FilterTasksByAssignedToPersonIExpression();
            return calendarViewParameters;
        }
    }
}
