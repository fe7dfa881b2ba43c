/*
 * Describes the SharePoint lists behind likes and comments on portal items, and the upgrade
 * actions that build them, all recorded into a DataModel passed in by the caller. Configure runs
 * ConfigureUpgrade and then ConfigureData on the same model. Both methods reach lists through the
 * module and list-name constants below, so the build steps and the column mapping meet on the same
 * names. ConfigureUpgrade declares, per module, steps that create the Likes, Comments and
 * LikesCounter lists, add and hide columns, add views and form scripts, and register an item-added
 * event receiver. ConfigureData declares the typed column mapping for those lists, and two private
 * builders supply the CAML sorting and grouping the views use.
 */
using DALTEDOR.Caml;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using DALTEDOR.SharePointDataModel.UpgradeElements.Ribbon;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Конфигуратор модели данных DALTEDOR.Likes
    /// </summary>
    public class LikesDataModelConfigurator
    {
        /// <summary>
        /// Module key under which the likes list and the counter list are grouped in the data
        /// model. It happens to equal LIST_INTERNAL_NAME_LIKES, but the two play different roles:
        /// this one picks the module, the other names the list inside it.
        /// </summary>
        public const string LIKES_MODULE_NAME = "Likes";
        /// <summary>
        /// Module key for the comments list; like the likes key, it equals the list's internal name
        /// but is used only to select the module.
        /// </summary>
        public const string COMMENTS_MODULE_NAME = "Comments";
        #region Список лайков

        /// <summary>
        /// Internal name of the per-user likes list; every likes step in ConfigureUpgrade and the
        /// mapping in ConfigureData address the list by this value.
        /// </summary>
        public const string LIST_INTERNAL_NAME_LIKES = "Likes";
        /// <summary>
        /// Title shown to users for the likes list; CreateList sets it, and ConfigureData repeats
        /// it in the ListDefinition.
        /// </summary>
        public const string LIST_TITLE_LIKES = "Понравившийся контент";
        /// <summary>
        /// Internal name of the counter list, which holds one Count per item URL next to the raw
        /// likes list.
        /// </summary>
        public const string LIST_INTERNAL_NAME_LIKES_COUNTER = "LikesCounter";
        /// <summary>
        /// Title of the counter list; ConfigureData passes it as the first argument of List(title,
        /// internalName).
        /// </summary>
        public const string LIST_TITLE_LIKES_COUNTER = "Понравившийся контент: Агрегатор";

        #endregion

        #region Список комментариев

        /// <summary>
        /// Internal name of the comments list, used by every comments upgrade step, including the
        /// event receiver registration, which passes it as InternalName.
        /// </summary>
        public const string LIST_INTERNAL_NAME_COMMENTS = "Comments";
        /// <summary>
        /// Title of the comments list; the CommentsForDispForm view reuses it as its display name.
        /// </summary>
        public const string LIST_TITLE_COMMENTS = "Комментарии";

        #endregion

        //Публичные методы

        /// <summary>
        /// Запуск конфигурации
        /// </summary>
        /// <param name="dataModel">корневой элемент модели данных</param>
        public void Configure(DataModel dataModel)
        {
            // Upgrade steps are recorded first and the typed column mapping second. Both calls
            // write into the same dataModel, so callers that need only one half can call
            // ConfigureUpgrade or ConfigureData directly.
            ConfigureUpgrade(dataModel);
            // Declares the columns the code reads and writes; the internal names must match the
            // columns that ConfigureUpgrade creates, or the mapping points at fields that do not
            // exist.
            ConfigureData(dataModel);
        }

        /// <summary>
        /// Конфигурирование данных
        /// </summary>
        /// <param name="dataModel">корневой элемент модели данных</param>
        public void ConfigureData(DataModel dataModel)
        {
            //Лайки
            var modLike = dataModel.Module(LIKES_MODULE_NAME);

            // Maps the likes list. Web and List are typed as Guid here, while ConfigureUpgrade
            // creates them as text columns. The two-string Column calls pass the display name
            // first and the internal name second, the same order as the List(title, internalName)
            // call further down.
            var listLike = modLike.List(new ListDefinition()
            {
                InternalName = LIST_INTERNAL_NAME_LIKES,
                Title = LIST_TITLE_LIKES
            })
                .Column(new ColumnDefinition() { InternalName = "WhoLike", DisplayName = "Сотрудник", PropertyType = typeof(SPFieldUserValue) })
                .Column(new ColumnDefinition() { InternalName = "Web", DisplayName = "Идентификатор сайта", PropertyType = typeof(Guid) })
                .Column(new ColumnDefinition() { InternalName = "List", DisplayName = "Идентификатор списка", PropertyType = typeof(Guid) })
                .Column(new ColumnDefinition() { InternalName = "Item", DisplayName = "Идентификатор элемента", PropertyType = typeof(int) })
                .Column(new ColumnDefinition() { InternalName = "ItemURL", DisplayName = "Ссылка на элемент", PropertyType = typeof(SPFieldUrlValue) })
                .Column("Сайт", "WebTitle")
                .Column("Список", "ListTitle")
                ;
            //Комментарии
            var modComms = dataModel.Module(COMMENTS_MODULE_NAME);

            // Maps the comments list. Web, List, WebTitle, ListTitle and Comment carry no
            // PropertyType. Author is SharePoint's built-in creator field, so no upgrade step
            // creates it, and ConfigureData only maps it as a user value.
            var listComms = modComms.List(new ListDefinition()
            {
                InternalName = LIST_INTERNAL_NAME_COMMENTS,
                Title = LIST_TITLE_COMMENTS
            })
                .Column(new ColumnDefinition() { InternalName = "Web", DisplayName = "Идентификатор сайта" })
                .Column(new ColumnDefinition() { InternalName = "List", DisplayName = "Идентификатор списка" })
                .Column(new ColumnDefinition() { InternalName = "Item", DisplayName = "Идентификатор элемента", PropertyType = typeof(int) })
                .Column(new ColumnDefinition() { InternalName = "ItemURL", DisplayName = "Ссылка на элемент", PropertyType = typeof(SPFieldUrlValue) })
                .Column(new ColumnDefinition() { InternalName = "PhotoURL", DisplayName = "Фотография сотрудника", PropertyType = typeof(SPFieldUrlValue) })
                .Column(new ColumnDefinition() { InternalName = "Employee", DisplayName = "Сотрудник", PropertyType = typeof(SPFieldUrlValue) })
                .Column(new ColumnDefinition() { InternalName = "WebTitle", DisplayName = "Cайт" })
                .Column(new ColumnDefinition() { InternalName = "ListTitle", DisplayName = "Список" })
                .Column(new ColumnDefinition() { InternalName = "Comment", DisplayName = "Комментарий" })
                .Column(new ColumnDefinition() { InternalName = "Author", DisplayName = "Кем создано", PropertyType = typeof(SPFieldUserValue) })
                .Column("Идентификатор комментария", "CommentsId")
                ;

            //Таблица агрегации кол-ва для ускорения выводы не более

            var listLikesCounter = modLike.List(LIST_TITLE_LIKES_COUNTER, LIST_INTERNAL_NAME_LIKES_COUNTER)
                .Column(new ColumnDefinition() { InternalName = "Title", DisplayName = "Название" })
                .Column(new ColumnDefinition() { InternalName = "ItemURL", DisplayName = "Ссылка на элемент", PropertyType = typeof(SPFieldUrlValue) })
                .Column(new ColumnDefinition() { InternalName = "Count", DisplayName = "Количество", PropertyType = typeof(int?) })
                .Column(new ColumnDefinition() { InternalName = "ItemURLStr", DisplayName = "Ссылка на элемент строка" })
                .Column(new ColumnDefinition() { InternalName = "ItemID", DisplayName = "Идентификатор элемента", PropertyType = typeof(int?) })
            ;
        }

        /// <summary>
        /// Запрос по умолчанию для списка комментариев
        /// </summary>
        private Query GetCommentsQuery()
        {
            // A new query starts with no filter, so the view it feeds covers all comments in the
            // list.
            var query = new Query();

            // Newest edits first; with RowLimit 10 in the CommentsForDispForm view, the ten most
            // recently modified comments head the result.
            query.OrderBy.Add(new FieldReference("Modified") { SortOrder = SortOrder.Descending });

            // A fresh Query is built on each call, so views that use it do not share one mutable
            // object.
            return query;
        }

        /// <summary>
        /// Конфигурирование обновления
        /// </summary>
        /// <param name="dataModel">корневой элемент модели данных</param>
        public void ConfigureUpgrade(DataModel dataModel)
        {

            // The result of the chain is discarded, so each Upgrade/Do call matters only for what
            // it records in the module. This named step creates the likes list from the
            // GenericList template, which brings the default Title field that later steps relax
            // and hide.
            dataModel.Module(LIKES_MODULE_NAME)
                .Upgrade("Создание списка с лайками")
                .Do(
                new CreateList()
                {
                    InternalName = LIST_INTERNAL_NAME_LIKES,
                    Title = LIST_TITLE_LIKES,
                    Description = "Список содержит в себе статистику понравившегося контента по элементам списков портала",
                    ListTemplateType = SPListTemplateType.GenericList
                });

            // Adds the likes columns. WhoLike holds exactly one person and no groups. Web and List
            // are required text, Item is a required number with Min 0, and ItemURL is a hyperlink.
            // These must exist before the view step below lists them.
            dataModel.Module(LIKES_MODULE_NAME)
                .Upgrade()
                .Do(
                new AddUserColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalName = "WhoLike",
                    DisplayName = "Сотрудник",
                    Required = true,
                    AllowGroupSelection = false,
                    IsMultipleValue = false
                })
                .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalName = "Web",
                    DisplayName = "Идентификатор сайта",
                    Required = true
                })
                .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalName = "List",
                    DisplayName = "Идентификатор списка",
                    Required = true
                })
                .Do(
                new AddNumberColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalName = "Item",
                    DisplayName = "Идентификатор элемента",
                    Required = true,
                    Min = 0,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic
                })
                .Do(
                new AddUrlColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalName = "ItemURL",
                    DisplayName = "Ссылка на элемент",
                    Required = true,
                    SPUrlFieldFormatType = SPUrlFieldFormatType.Hyperlink
                })
                .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalName = "WebTitle",
                    DisplayName = "Cайт",
                    Required = true
                })
                .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalName = "ListTitle",
                    DisplayName = "Список",
                    Required = true
                    })
                ;

            //Обновление лайков
            dataModel.Module(LIKES_MODULE_NAME)
                .Upgrade()
                .Do(
                new SetFieldRequired()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalName = "Title",
                    IsReqired = false
                })
                .Do(
                new HideListColumn
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    FieldInternalName = "Title"
                });

            // Relies on the columns added in the earlier likes steps, so it must stay after them.
            // The default view shows seven columns in the given order. Statistics becomes the new
            // default, showing WhoLike and ItemURL grouped by site and list title. RowLimit
            // 1000000 makes a single page hold a very large number of likes.
            dataModel.Module(LIKES_MODULE_NAME)
                .Upgrade("Создание представления для списка с лайками")
                .Do(
                new SetDefaultViewColumnInOrder()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    InternalNames = new[]
                    { 
                        "WhoLike", "WebTitle","ListTitle", "ItemURL", "Web", "List", "Item" }
                })
                .Do(
                new AddViewToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES,
                    ViewInternalName = "Statistics",
                    DisplayName = "Статистика",
                    FieldsInternalNames = new[]
                    { 
                        "WhoLike", "ItemURL" },
                    IsDefault = true,
                    ViewScope = SPViewScope.RecursiveAll,
                    Paged = true,
                    RowLimit = 1000000,
                    ViewQuery = CreateGroupStatisticsQuery()
                });

            //Комментарии
            dataModel.Module(COMMENTS_MODULE_NAME)
                .Upgrade("Создание списка с комментариями")
                .Do(
                new CreateList()
                {
                    InternalName = LIST_INTERNAL_NAME_COMMENTS,
                    Title = LIST_TITLE_COMMENTS,
                    Description = "Список содержит в себе комментарии к элементам списков",
                    ListTemplateType = SPListTemplateType.GenericList,
                    WriteSecurity = ListWriteSecurity.ReadCreatorItemsOnly,
                });

            // Adds the comments columns. Web, List and Item are required but hidden from display
            // and edit forms; they are not hidden from the new form. ItemURL, PhotoURL, Employee,
            // WebTitle, ListTitle and CommentsId are optional and hidden from all three forms.
            // Comment is the only field meant for user input: required rich text shown on every
            // form. PhotoURL uses the Image format, so it renders as a picture rather than a link.
            dataModel.Module(COMMENTS_MODULE_NAME)
                .Upgrade()
                .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "Web",
                    DisplayName = "Идентификатор сайта",
                    Required = true,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
               .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "List",
                    DisplayName = "Идентификатор списка",
                    Required = true,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
               .Do(
                new AddNumberColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "Item",
                    DisplayName = "Идентификатор элемента",
                    Required = true,
                    Min = 0,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
               .Do(
                new AddUrlColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "ItemURL",
                    DisplayName = "Ссылка на элемент",
                    Required = false,
                    SPUrlFieldFormatType = SPUrlFieldFormatType.Hyperlink,
                    ShowInNewForm = false,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
               .Do(
                new AddUrlColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "PhotoURL",
                    DisplayName = "Фотография сотрудника",
                    Required = false,
                    SPUrlFieldFormatType = SPUrlFieldFormatType.Image,
                    ShowInNewForm = false,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
               .Do(
                new AddUrlColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "Employee",
                    DisplayName = "Сотрудник",
                    Required = false,
                    SPUrlFieldFormatType = SPUrlFieldFormatType.Hyperlink,
                    ShowInNewForm = false,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
               .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "WebTitle",
                    DisplayName = "Cайт",
                    Required = false,
                    ShowInNewForm = false,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
               .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "ListTitle",
                    DisplayName = "Список",
                    Required = false,
                    ShowInNewForm = false,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
              .Do(
                new AddNoteColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "Comment",
                    DisplayName = "Текст",
                    Required = true,
                    RichText = true,
                    ShowInNewForm = true,
                    ShowInDisplayForm = true,
                    ShowInEditForm = true
                })
               .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "CommentsId",
                    DisplayName = "Идентификатор комментария",
                    ShowInDisplayForm = false,
                    ShowInEditForm = false,
                    ShowInNewForm = false
                })
                ;

            // Title comes from the GenericList template and is required there, so it is made
            // optional before being hidden. A required field that no form shows would stop items
            // from being saved through the forms.
            dataModel.Module(COMMENTS_MODULE_NAME)
                .Upgrade()
                .Do(
                new SetFieldRequired()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalName = "Title",
                    IsReqired = false
                })
                .Do(
                new HideListColumn
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    FieldInternalName = "Title"
                });

            // Three scripts are attached to the new-item form only, in the order listed: the
            // jQuery build first, then the shared library, then the form-specific script.
            dataModel.Module(COMMENTS_MODULE_NAME)
                .Upgrade()
                .Do(
                new AddJavaScriptToForm()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    PageType = PAGETYPE.PAGE_NEWFORM,
                    ScriptPath = "/_layouts/15/DALTEDOR.Typical/js/jquery-1.10.2.min.js"
                })
                .Do(
                new AddJavaScriptToForm()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    PageType = PAGETYPE.PAGE_NEWFORM,
                    ScriptPath = "/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.min.js"
                })
                .Do(
                new AddJavaScriptToForm()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    PageType = PAGETYPE.PAGE_NEWFORM,
                    ScriptPath = "/_layouts/15/DALTEDOR.Typical/js/CommentsNewForm.min.js"
                })
                ;

            // Same view pattern as the likes list: it reorders the default view and adds a default
            // Statistics view showing only Comment, grouped by site and list title through
            // CreateGroupStatisticsQuery.
            dataModel.Module(COMMENTS_MODULE_NAME)
                .Upgrade("Создание представления для списка с комментариями")
                .Do(
                new SetDefaultViewColumnInOrder()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    InternalNames = new[]{ 
                        "WebTitle", "ListTitle","ItemURL", "Web", "List", "Item", "Comment"}
                })
                .Do(
                new AddViewToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    ViewInternalName = "Statistics",
                    DisplayName = "Статистика",
                    FieldsInternalNames = new[]
                    { 
                       "Comment" },
                    IsDefault = true,
                    ViewScope = SPViewScope.RecursiveAll,
                    Paged = true,
                    RowLimit = 1000000,
                    ViewQuery = CreateGroupStatisticsQuery()
                });

            // Registers the receiver class for ItemAdded on the comments list; the list is chosen
            // through the InternalName property. The assembly string must match the deployed
            // assembly's full name exactly, or SharePoint cannot load the class.
            dataModel.Module(COMMENTS_MODULE_NAME)
                .Upgrade()
                .Do(
                new AddEventReceiverToList()
                {
                    AssemblyFullName = "DALTEDOR.Typical, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.Typical.EventReceivers.CommentsEventReceiver",
                    EventReceiverType = SPEventReceiverType.ItemAdded,
                    InternalName = LIST_INTERNAL_NAME_COMMENTS
                });
            // A second, non-default view that shows photo, employee link, text and modified time,
            // newest first through GetCommentsQuery. Its RowLimit of 10 caps how many comments it
            // returns at once.
            dataModel.Module(COMMENTS_MODULE_NAME)
                .Upgrade()
                .Do(
                new AddViewToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_COMMENTS,
                    ViewInternalName = "CommentsForDispForm",
                    DisplayName = LIST_TITLE_COMMENTS,
                    FieldsInternalNames = new[]
                    { 
                        "PhotoURL","Employee", "Comment", "Modified" },
                    ViewQuery = GetCommentsQuery(),
                    RowLimit = 10
                });


            //Таблица агрегации кол-ва для ускорения выводы не более
            dataModel.Module(LIKES_MODULE_NAME)
                .Upgrade("Создание списка агрегатора понравившегося контента")
                .Do(
                new CreateList()
                {
                    InternalName = LIST_INTERNAL_NAME_LIKES_COUNTER,
                    Title = LIST_TITLE_LIKES_COUNTER,
                    Description = "Список содержит в себе агрегированную статистику понравившегося контента по элементам списков портала",
                    ListTemplateType = SPListTemplateType.GenericList
                });


            // Adds the counter list's fields after the named step that creates the list. Count is
            // a required number with Min 0, while ConfigureData maps it as int?, so reads must
            // handle null. ItemURLStr is hidden from all forms. ItemID shows only on the display
            // form. Title stays visible here, unlike on the other two lists.
            dataModel.Module(LIKES_MODULE_NAME)
                .Upgrade("Создание полей списка агрегатора понравившегося контента")
                .Do(
                new AddUrlColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES_COUNTER,
                    InternalName = "ItemURL",
                    DisplayName = "Ссылка на элемент",
                    Required = true,
                    SPUrlFieldFormatType = SPUrlFieldFormatType.Hyperlink,
                    ShowInNewForm = false,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false
                })
                .Do(
                new AddNumberColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES_COUNTER,
                    InternalName = "Count",
                    DisplayName = "Количество",
                    Required = true,
                    Min = 0,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic
                })
               .Do(
                new AddTextColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES_COUNTER,
                    InternalName = "ItemURLStr",
                    DisplayName = "Ссылка на элемент строка",
                    Required = false,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false,
                    ShowInNewForm = false
                })
               .Do(
                new AddNumberColumnToList()
                {
                    ListInternalName = LIST_INTERNAL_NAME_LIKES_COUNTER,
                    InternalName = "ItemID",
                    DisplayName = "Идентификатор элемента",
                    Min = 0,
                    Required = true,
                    ShowInDisplayForm=true,
                    ShowInEditForm = false,
                    ShowInNewForm = false,
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic
                })
                ;

        }


        #region Private Methods

        /// <summary>
        /// Builds the query shared by both Statistics views; each call returns a new Query
        /// instance.
        /// </summary>
        private Query CreateGroupStatisticsQuery()
        {
            // Recursive makes the query include items in subfolders, matching the views'
            // RecursiveAll scope.
            var query = new Query()
            {
                Recursive = true
            };
            // Sorting runs site title, then list title, then item number. For example, rows (A, B,
            // 3) and (A, B, 1) come out as (A, B, 1) then (A, B, 3).
            query.OrderBy.Add(new FieldReference("WebTitle"));
            // Second sort key; it orders rows within one site title.
            query.OrderBy.Add(new FieldReference("ListTitle"));
            // Final key; it orders by item number within one list, so all rows for one item sit
            // together.
            query.OrderBy.Add(new FieldReference("Item"));
            // The outer grouping is by site title, matching the first sort key so each group's
            // rows are already adjacent.
            query.GroupBy.Add(new FieldReference("WebTitle"));
            // Nested grouping by list title inside each site group; both Statistics views show
            // their rows in these two-level groups.
            query.GroupBy.Add(new FieldReference("ListTitle"));
            // The Query carries its sort and grouping settings but no filter, so every item in the
            // list is returned.
            return query;
        }

        #endregion
    }
}
