/*
 * Declares the SharePoint lists of the "MainPage" module and the ordered upgrade steps that build
 * them on a site. Configure first registers each list's schema (columns and their .NET value
 * types) on the DataModel and then calls ConfigureUpgrade. ConfigureUpgrade chains steps through
 * Do under version pairs 0→1 up to 5→6: creating lists, adding columns, defining views, placing
 * web parts on pages, attaching CSS and script links, and creating two survey lists. After the
 * versioned pairs it registers further steps under a parameterless Upgrade() that add
 * ribbon-hiding content editor web parts. Private helpers supply those ribbon steps and the CAML
 * sort queries that the views use.
 */
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.Core.Constants;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using DALTEDOR.SharePointDataModel.UpgradeElements.Ribbon;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Only writes definitions into the DataModel passed to Configure. Its one instance field, the
    /// JSLink string, is computed when the object is constructed, so it is ready before any upgrade
    /// step refers to it.
    /// </summary>
    internal class MainPageDataModelConfigurator
    {
        /// <summary>
        /// Internal name of the first survey list, created in the 5→6 upgrade. The CreateList step
        /// and each of its AddChoiceColumnToList steps share this constant, so the columns target
        /// the list that was just created.
        /// </summary>
        private const string FREETIME_LIST_INTERNAL_NAME = "FreeTimeSurvey";
        /// <summary>
        /// Internal name of the second survey list from the same 5→6 upgrade, used the same way as
        /// the constant above.
        /// </summary>
        private const string WORKER_LIST_INTERNAL_NAME = "WorkerSurvey";

        /// <summary>
        /// Each schema block calls dataModel.Module("MainPage") again instead of keeping a
        /// reference. The internal names here (Recommended, News, Surveys, Pictures, OfficeMap)
        /// must match the InternalName and ListInternalName values in the upgrade steps. Schemas
        /// are declared before ConfigureUpgrade runs.
        /// </summary>
        public void Configure(DataModel dataModel)
        {
            // Recommended is created from the Links template in 0→1. Its URL and Comments columns
            // carry no PropertyType, unlike the columns of the other lists. Its ImageUrl column is
            // added in 1→2 but is not declared in this schema.
            dataModel.Module("MainPage")
                .List(new ListDefinition
                {
                    Title = "Рекомендуем",
                    InternalName = "Recommended"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "URL",
                    DisplayName = "URL-адрес"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Comments",
                    DisplayName = "Примечания"
                });

            // News becomes a WebPageLibrary in 0→1. FileLeafRef and WikiField are built-in library
            // fields that no step creates. The other four columns are added in 1→2. PhotoURL is
            // typed SPFieldUrlValue because the matching column is a URL field with Image format.
            dataModel.Module("MainPage")
                .List(new ListDefinition
                {
                    Title = "Новости компании",
                    InternalName = "News"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "NewsShortBody",
                    DisplayName = "Описание",
                    PropertyType = typeof(String)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "NewsTitle",
                    DisplayName = "Заголовок",
                    PropertyType = typeof(String)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "PhotoURL",
                    DisplayName = "Фотография",
                    PropertyType = typeof(SPFieldUrlValue)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "NewsDate",
                    DisplayName = "Дата новости",
                    PropertyType = typeof(DateTime)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "FileLeafRef",
                    DisplayName = "Имя",
                    PropertyType = typeof(String)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "WikiField",
                    DisplayName = "Вики-контент",
                    PropertyType = typeof(String)
                });

            // In this list URL is typed String, while the same-named column in Recommended has no
            // type.
            dataModel.Module("MainPage")
                .List(new ListDefinition
                {
                    Title = "Опросы",
                    InternalName = "Surveys"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "URL",
                    DisplayName = "URL-адрес",
                    PropertyType = typeof(String)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "DateSurveys",
                    DisplayName = "Дата опроса",
                    PropertyType = typeof(DateTime)
                });

            // Pictures is created as a DocumentLibrary, and only its Title column is declared
            // here.
            dataModel.Module("MainPage")
                .List(new ListDefinition
                {
                    Title = "Библиотека изображений",
                    InternalName = "Pictures"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Title",
                    DisplayName = "Название",
                    PropertyType = typeof(String)
                });

            // SortNumber is typed int to match the AddNumberColumnToList step in 1→2. That number
            // is also what the OfficeMap view sorts on.
            dataModel.Module("MainPage")
                .List(new ListDefinition
                {
                    Title = "План офиса",
                    InternalName = "OfficeMap"
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Title",
                    DisplayName = "Название",
                    PropertyType = typeof(String)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "Description",
                    DisplayName = "Описание",
                    PropertyType = typeof(String)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = "SortNumber",
                    DisplayName = "Порядковый номер",
                    PropertyType = typeof(int)
                });

            // Runs after every schema above has been registered, so the upgrade chain is added
            // last.
            ConfigureUpgrade(dataModel);
        }

        /// <summary>
        /// The version pairs are contiguous (0→1, 1→2 … 5→6), and within each pair the Do steps
        /// keep their written order. This order carries dependencies: the views in 2→3 name columns
        /// added in 1→2. The web parts in 3→4 name view titles from 2→3. The JSLink steps in 4→5
        /// locate web parts by title on the view pages that 2→3 creates.
        /// </summary>
        private void ConfigureUpgrade(DataModel dataModel) 
        {
            // Creates the five lists with the titles and templates the schemas assume. Only
            // Surveys is shown on the quick launch. News is the only list with content moderation
            // turned on.
            dataModel.Module("MainPage")
                .Upgrade(0, 1)
                .Do(new CreateList()
                {
                    InternalName = "Recommended",
                    Title = "Рекомендуем",
                    ListTemplateType = SPListTemplateType.Links,
                    IsOnQuickLaunch = false
                })
                .Do(new CreateList()
                {
                    InternalName = "News",
                    Title = "Новости компании",
                    ListTemplateType = SPListTemplateType.WebPageLibrary,
                    EnableModeration = true,
                    IsOnQuickLaunch = false
                })
                .Do(new CreateList()
                {
                    InternalName = "Surveys",
                    Title = "Опросы",
                    ListTemplateType = SPListTemplateType.Links,
                    IsOnQuickLaunch = true
                })
                .Do(new CreateList()
                {
                    InternalName = "Pictures",
                    Title = "Библиотека изображений",
                    ListTemplateType = SPListTemplateType.DocumentLibrary,
                    IsOnQuickLaunch = false
                })
                .Do(new CreateList()
                {
                    InternalName = "OfficeMap",
                    Title = "План офиса",
                    ListTemplateType = SPListTemplateType.GenericList,
                    IsOnQuickLaunch = false
                });

            

            // The News columns set IsLibrary because News is a WebPageLibrary rather than a plain
            // list. PhotoURL uses the Image URL format, and NewsDate stores the date only.
            // OfficeMap's Description is a rich-text note. ImageUrl on Recommended is needed by
            // the Recommended view in the next pair.
            dataModel.Module("MainPage")
                .Upgrade(1, 2)
                .Do(new AddUrlColumnToList()
                {
                    InternalName = "ImageUrl",
                    ListInternalName = "Recommended",
                    DisplayName = "URL-адрес изображения"
                })
                .Do(new AddNoteColumnToList()
                {
                    InternalName = "NewsShortBody",
                    DisplayName = "Описание",
                    ListInternalName = "News",
                    IsLibrary = true
                })
                .Do(new AddTextColumnToList()
                {
                    InternalName = "NewsTitle",
                    DisplayName = "Заголовок",
                    ListInternalName = "News",
                    IsLibrary = true
                })
                .Do(new AddUrlColumnToList()
                {
                    InternalName = "PhotoURL",
                    DisplayName = "Фотография",
                    ListInternalName = "News",
                    SPUrlFieldFormatType = SPUrlFieldFormatType.Image,
                    IsLibrary = true
                })
                .Do(new AddDateTimeColumnToList()
                {
                    InternalName = "NewsDate",
                    DisplayName = "Дата новости",
                    ListInternalName = "News",
                    DateFormat = SPDateTimeFieldFormatType.DateOnly,
                    IsLibrary = true
                })
                .Do(new AddNoteColumnToList()
                {
                    InternalName = "Description",
                    ListInternalName = "OfficeMap",
                    DisplayName = "Описание",
                    RichText = true
                })
                .Do(new AddNumberColumnToList()
                {
                    InternalName = "SortNumber",
                    ListInternalName = "OfficeMap",
                    DisplayName = "Порядковый номер",
                });

            // Most lists get a view named ForMainPage. Later steps reach these views through page
            // paths such as Lists/Surveys/ForMainPage.aspx. News has two views: CompanyNews is its
            // default, and ForMainPage is limited to 5 rows, newest NewsDate first. OfficeMap is
            // ordered with SortByDateField("SortNumber"), which only adds a descending sort, so it
            // also works on a number: items numbered 1, 2, 3 are listed 3, 2, 1.
            // LinkFilenameNoMenu is renamed after it is used in the CompanyNews view.
            dataModel.Module("MainPage")
                .Upgrade(2, 3)
                .Do(new AddViewToList() {
                    ListInternalName = "Recommended",
                    ViewInternalName = "ForMainPage",
                    DisplayName = "Рекомендуем",
                    IsDefault = true,
                    FieldsInternalNames = new String[] { "URL", "ImageUrl" },
                    ViewQuery = SortByModifiedDate()
                })
                .Do(new AddViewToList()
                {
                    ListInternalName = "News",
                    ViewInternalName = "CompanyNews",
                    DisplayName = "Список новостей",
                    IsDefault = true,
                    FieldsInternalNames = new String[] { "NewsTitle", "NewsDate", "LinkFilenameNoMenu" },
                    ViewQuery = SortByDateField("NewsDate"),
                    IsLibrary = true,
                })
                .Do(new AddViewToList()
                {
                    ListInternalName = "News",
                    ViewInternalName = "ForMainPage",
                    DisplayName = "Новости компании",
                    FieldsInternalNames = new String[] { "NewsTitle", "NewsDate", "NewsShortBody", "PhotoURL", "FileLeafRef" },
                    ViewQuery = SortByDateField("NewsDate"),
                    RowLimit = 5,
                    IsLibrary = true,
                })
                .Do(new RenameListColumn()
                {
                    ListInternalName = "News",
                    InternalName = "LinkFilenameNoMenu",
                    IsLibrary = true,
                    NewDisplayName = "Ссылка"
                })
                .Do(new AddViewToList()
                {
                    ListInternalName = "Surveys",
                    ViewInternalName = "ForMainPage",
                    DisplayName = "Опросы",
                    IsDefault = true,
                    FieldsInternalNames = new String[] { "URL" },
                    ViewQuery = SortByCreatedDate()
                })
                .Do(new AddViewToList()
                {
                    ListInternalName = "OfficeMap",
                    ViewInternalName = "ForMainPage",
                    DisplayName = "План офиса",
                    IsDefault = true,
                    FieldsInternalNames = new String[] { "Title", "Description", "Attachments" },
                    ViewQuery = SortByDateField("SortNumber")
                });


            // Places web parts on welcome.aspx. News goes in MiddleColumn; Recommended and Surveys
            // go in LeftColumn at indexes 1 and 3; a weather placeholder div goes in RightColumn
            // at index 2. Each ListViewTitle equals the DisplayName of a view from 2→3, for
            // example "Новости компании" for the News ForMainPage view. The office plan web part
            // is taken from the gallery file name and placed in the Bottom zone of
            // OfficePlanPage.aspx.
            dataModel.Module("MainPage")
                .Upgrade(3, 4)
                .Do(new AddViewToPage()
                {
                    DestPageRelativeUrl = "welcome.aspx",
                    DestZoneIndex = 1,
                    SourceListInternalName = "News",
                    WebPartTitle = "Новости компании",
                    DestZoneName = "MiddleColumn",
                    TitleIconImageUrl = "/_layouts/15/images/DALTEDOR.Typical/news.png",
                    WebPartChromeType = PartChromeType.TitleOnly,
                    ListViewTitle = "Новости компании",
                    IsLibrary = true
                })
                .Do(new AddViewToPage()
                {
                    DestPageRelativeUrl = "welcome.aspx",
                    DestZoneIndex = 1,
                    SourceListInternalName = "Recommended",
                    WebPartTitle = "Рекомендуем",
                    DestZoneName = "LeftColumn",
                    TitleIconImageUrl = "/_layouts/15/images/DALTEDOR.Typical/thumbs_up.png",
                    WebPartChromeType = PartChromeType.TitleOnly,
                    ListViewTitle = "Рекомендуем"
                })
                .Do(new AddViewToPage()
                {
                    DestPageRelativeUrl = "welcome.aspx",
                    DestZoneIndex = 3,
                    SourceListInternalName = "Surveys",
                    WebPartTitle = "Последние опросы",
                    DestZoneName = "LeftColumn",
                    TitleIconImageUrl = "/_layouts/15/images/DALTEDOR.Typical/SURVEY.GIF",
                    WebPartChromeType = PartChromeType.TitleOnly,
                    ListViewTitle = "Опросы"
                })
                .Do(new AddContentEditorWebPartToPage()
                {
                    PageUrl = "welcome.aspx",
                    Content = "<div id='weather'></div>",
                    TitleIconImageUrl = "/_layouts/15/images/DALTEDOR.Typical/weather.png",
                    DestZoneName = "RightColumn",
                    WebPartTitle = "Прогноз погоды",
                    DestZoneIndex = 2,
                    WebPartChromeType = PartChromeType.TitleOnly
                })
                .Do(new AddCustomWebPartToPage()
                {
                    PageUrl = "OfficePlanPage.aspx",
                    ZoneName = "Bottom",
                    WebPartTitle = "План офиса",
                    WebPartFileNameInGallery = "DALTEDOR.Typical_OfficePlan",
                    ChromeType = PartChromeType.TitleOnly
                });

            // Adds a stylesheet to welcome.aspx and sets JSLink on list view web parts, each found
            // by its title and page path. The News and OfficeMap steps use a literal list of four
            // script files separated by "|", the separator SharePoint JSLink uses. The Recommended
            // and Surveys steps use completeDaltedorJavaScriptJSLink on both their ForMainPage and
            // AllItems pages. The chrome of the OfficeMap view web part is set to None before its
            // JSLink is set.
            dataModel.Module("MainPage")
                .Upgrade(4, 5)
                .Do(new AddCSSToPage() { 
                    PageUrl = "welcome.aspx",
                    CSSPath = "/_layouts/15/DALTEDOR.Typical/emptyParts.css"
                })
                .Do(new SetXsltListWebPartJSLink() {
                    WebPartTitle = "Новости компании",
                    PageRelativeUrl = "News/Forms/CompanyNews.aspx",
                    JSLinkURL = "/_layouts/15/DALTEDOR.Typical/js/jquery-1.10.2.min.js|/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js|/_layouts/15/DALTEDOR.Typical/js/ShowFirstRibbonTab.js|/_layouts/15/DALTEDOR.Typical/js/hideListViewToolbar.js"
                })
                .Do(new SetWebPartChromeType() {
                    WebPartTitle = "План офиса",
                    PageRelativeUrl = "Lists/OfficeMap/ForMainPage.aspx",
                    PartChromeType = PartChromeType.None
                })
                .Do(new SetXsltListWebPartJSLink()
                {
                    WebPartTitle = "План офиса",
                    PageRelativeUrl = "Lists/OfficeMap/ForMainPage.aspx",
                    JSLinkURL = "/_layouts/15/DALTEDOR.Typical/js/jquery-1.10.2.min.js|/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js|/_layouts/15/DALTEDOR.Typical/js/ShowFirstRibbonTab.js|/_layouts/15/DALTEDOR.Typical/js/hideListViewToolbar.js"
                })
                .Do(new SetXsltListWebPartJSLink()
                {
                    WebPartTitle = "Рекомендуем",
                    PageRelativeUrl = "Lists/Recommended/ForMainPage.aspx",
                    JSLinkURL = completeDaltedorJavaScriptJSLink
                })
                .Do(new SetXsltListWebPartJSLink()
                {
                    WebPartTitle = "Рекомендуем",
                    PageRelativeUrl = "Lists/Recommended/AllItems.aspx",
                    JSLinkURL = completeDaltedorJavaScriptJSLink
                })
                .Do(new SetXsltListWebPartJSLink()
                {
                    WebPartTitle = "Опросы",
                    PageRelativeUrl = "Lists/Surveys/ForMainPage.aspx",
                    JSLinkURL = completeDaltedorJavaScriptJSLink
                })
                .Do(new SetXsltListWebPartJSLink()
                {
                    WebPartTitle = "Опросы",
                    PageRelativeUrl = "Lists/Surveys/AllItems.aspx",
                    JSLinkURL = completeDaltedorJavaScriptJSLink
                });

              // Creates two Survey-template lists, each followed by its own single-choice,
              // required questions. Every DefaultValue is one of its question's ChoiceList
              // entries. The internal names Question1, Question2 and so on repeat across the two
              // lists, and each step picks its list through ListInternalName.
              dataModel.Module("MainPage")
                .Upgrade(5, 6)
                .Do(new CreateList()
                {
                    InternalName = FREETIME_LIST_INTERNAL_NAME,
                    Title = "Внерабочее время",
                    ListTemplateType = SPListTemplateType.Survey
                })
                .Do(new AddChoiceColumnToList() {
                    ListInternalName = FREETIME_LIST_INTERNAL_NAME,
                    InternalName = "Question1",
                    DisplayName = "Где бы Вы хотели провести выходные?",
                    ChoiceList = new string[]{ "На природе", "Дома", "Культурные мероприятия" },
                    DefaultValue = "На природе",
                    IsMultiChoice = false,
                    Required = true
                })
                .Do(new AddChoiceColumnToList()
                {
                    ListInternalName = FREETIME_LIST_INTERNAL_NAME,
                    InternalName = "Question2",
                    DisplayName = "Как часто Вы бываете за границей?",
                    ChoiceList = new string[] { "Никогда", "Раз в несколько лет", "Каждый год" },
                    DefaultValue = "Раз в несколько лет",
                    IsMultiChoice = false,
                    Required = true
                })
                .Do(new AddChoiceColumnToList()
                {
                    ListInternalName = FREETIME_LIST_INTERNAL_NAME,
                    InternalName = "Question3",
                    DisplayName = "Какое наиболее предпочтительное время для отпуска?",
                    ChoiceList = new string[] { "Зима", "Весна", "Лето", "Осень" },
                    DefaultValue = "Лето",
                    IsMultiChoice = false,
                    Required = true
                })
                .Do(new CreateList()
                {
                    InternalName = WORKER_LIST_INTERNAL_NAME,
                    Title = "Общая удовлетворенность условиями работы",
                    ListTemplateType = SPListTemplateType.Survey
                })
                .Do(new AddChoiceColumnToList()
                {
                    ListInternalName = WORKER_LIST_INTERNAL_NAME,
                    InternalName = "Question1",
                    DisplayName = "Насколько рутинными являются ваши рабочие задачи?",
                    ChoiceList = new string[] { "Чрезменно рутинными", "Очень рутинными", "Отчасти рутинными", "Совсем не рутинными" },
                    DefaultValue = "Совсем не рутинными",
                    IsMultiChoice = false,
                    Required = true
                })
                .Do(new AddChoiceColumnToList()
                {
                    ListInternalName = WORKER_LIST_INTERNAL_NAME,
                    InternalName = "Question2",
                    DisplayName = "Вы можете получить поддержку более опытных товарищей, если таковая потребуется?",
                    ChoiceList = new string[] { "Да", "Нет" },
                    DefaultValue = "Да",
                    IsMultiChoice = false,
                    Required = true
                })
                .Do(new AddChoiceColumnToList()
                {
                    ListInternalName = WORKER_LIST_INTERNAL_NAME,
                    InternalName = "Question3",
                    DisplayName = "Хватает ли вам канцелярских принадлежностей и расходных материалов?",
                    ChoiceList = new string[] { "Не хватает", "Хватает" },
                    DefaultValue = "Хватает",
                    IsMultiChoice = false,
                    Required = true
                })
                .Do(new AddChoiceColumnToList()
                {
                    ListInternalName = WORKER_LIST_INTERNAL_NAME,
                    InternalName = "Question4",
                    DisplayName = "Насколько комфортна ваша рабочая атмосфера?",
                    ChoiceList = new string[] { "Очень комфортна", "Довольно комфортна", "Недостаточно комфортна", "Совсем не комфортна" },
                    DefaultValue = "Довольно комфортна",
                    IsMultiChoice = false,
                    Required = true
                });

            // Adds ribbon-hiding script web parts to both view pages of Recommended. The last
            // argument is the ribbon tab id passed to RibbonService.
            AddScriptForHideStandardListRibbon(dataModel, "Recommended", "Рекомендуем", "Ribbon.RecommendedListTab");
            // Applies the same treatment to Surveys, with its own display name and tab id.
            AddScriptForHideStandardListRibbon(dataModel, "Surveys", "Опросы", "Ribbon.SurveysListTab");

            // News is handled inline instead of through the helper: only its CompanyNews.aspx page
            // gets the script. This web part is titled "Новости", while the script is built from
            // the list title "Новости компании".
            dataModel.Module("MainPage")
                .Upgrade()
                    .Do(new AddContentEditorWebPartToPage()
                    {
                        WebPartTitle = "Новости",
                        PageUrl = "News/Forms/CompanyNews.aspx",
                        Content = RibbonService.GetHideStandardListRibbonScript("Новости компании", "Ribbon.NewsListTab"),
                    });
        }

        /// <summary>
        /// Registers two content editor web parts with the same script, one on AllItems.aspx and
        /// one on ForMainPage.aspx. The page paths are built from the internal name, so
        /// "Recommended" gives Lists/Recommended/AllItems.aspx and
        /// Lists/Recommended/ForMainPage.aspx, the same form as the literal paths in 4→5. The
        /// display name is both the web part title and the first argument to the script builder.
        /// </summary>
        private void AddScriptForHideStandardListRibbon(DataModel dataModel, String listInternalName, String listDisplayName, String ribbonTabId)
        {

            // The script is fetched separately for each page, and both calls receive identical
            // arguments.
            dataModel.Module("MainPage")
                .Upgrade()
                    .Do(new AddContentEditorWebPartToPage()
                    {
                        WebPartTitle = listDisplayName,
                        PageUrl = "Lists/" + listInternalName + "/AllItems.aspx",
                        Content = RibbonService.GetHideStandardListRibbonScript(listDisplayName, ribbonTabId),
                    })
                    .Do(new AddContentEditorWebPartToPage()
                    {
                        WebPartTitle = listDisplayName,
                        PageUrl = "Lists/" + listInternalName + "/ForMainPage.aspx",
                        Content = RibbonService.GetHideStandardListRibbonScript(listDisplayName, ribbonTabId),
                    });
        }



        /// <summary>
        /// Builds the query for the Recommended ForMainPage view: most recently modified items
        /// first.
        /// </summary>
        private Query SortByModifiedDate()
        {
            // A new Query on each call, so the views that use it never share one instance.
            var query = new Query();

            // Desc puts the latest Modified value at the top.
            query.OrderBy.Add(new FieldReference("Modified") { SortOrder = SortOrder.Desc });
            // Adds a Filter of type IncludeBetween on the same Modified field, so this query has a
            // Where as well as the ordering.
            query.Where = new Filter(FilterType.IncludeBetween, "Modified");
            // The caller stores the result in the view's ViewQuery.
            return query;
        }



        /// <summary>
        /// Builds the query for the Surveys ForMainPage view, in the same shape as
        /// SortByModifiedDate but keyed on Created.
        /// </summary>
        private Query SortByCreatedDate()
        {
            // Created per call, like the query above.
            var query = new Query();

            // Newest created item first.
            query.OrderBy.Add(new FieldReference("Created") { SortOrder = SortOrder.Desc });
            // Filter on Created paired with the ordering, as in the Modified version.
            query.Where = new Filter(FilterType.IncludeBetween, "Created");
            // Only the Surveys view uses this query.
            return query;
        }


        /// <summary>
        /// Orders by any field named by the caller, despite the "Date" in its name. It is used for
        /// NewsDate in both News views and for the int SortNumber in OfficeMap.
        /// </summary>
        private Query SortByDateField(String dateFieldIntName)
        {
            // Created per call, so the two News views get separate queries.
            var query = new Query();

            // Descending order on the given field; for NewsDate this lists the latest news first.
            query.OrderBy.Add(new FieldReference(dateFieldIntName) { SortOrder = SortOrder.Desc });
            
            // Unlike the two helpers above, no Where is set, so the query only sorts.
            return query;
        }

        /// <summary>
        /// Built once from the JQuery and DALTEDORJavaScript entries through GetJSLink. It is used
        /// by the four JSLink steps for Recommended and Surveys in 4→5.
        /// </summary>
        private String completeDaltedorJavaScriptJSLink =
            JavascriptFilesExtensions.GetJSLink(
                new JavascriptFiles[] { JavascriptFiles.JQuery, JavascriptFiles.DALTEDORJavaScript });
    }
}
