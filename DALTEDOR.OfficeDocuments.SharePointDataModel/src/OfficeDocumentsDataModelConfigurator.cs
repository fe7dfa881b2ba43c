/*
 * Describes the office documents part of a SharePoint data model: three lists (registration cards,
 * counters, numbering templates) and the upgrade steps that build them on a site. Configure first
 * records the list and column definitions on the model, then ConfigureUpgrade appends a chain of
 * versioned steps, each a from/to pair carrying Do actions. Steps depend on earlier ones: site
 * columns exist before the card content type gathers them, content types exist before the list
 * takes them, and the list and its columns exist before views, forms and pages are changed.
 * Internal and display names repeated across definitions and steps must stay identical for those
 * lookups to match.
 */
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using System;
using System.Collections.Generic;

namespace DALTEDOR.OfficeDocuments.SharePointDataModel
{
    /// <summary>
    /// Holds no fields besides constants, so what Configure adds depends only on the model passed
    /// in.
    /// </summary>
    public class OfficeDocumentsDataModelConfigurator
    {
        const string contractorsInternalName = "Contractors";
        /// <summary>
        /// Internal name of the registration card list, shared by its definition in Configure and
        /// by the steps that target that list; the page URLs in 13→14 and 15→16 spell
        /// Office_documents literally, so they do not follow a change here.
        /// </summary>
        const string officeDocumentsInternalName = "Office_documents";

        /// <summary>
        /// Builds a CAML query matching items whose Responsible or Author field equals the current
        /// user; &lt;UserID Type="Integer" /&gt; is the CAML token SharePoint replaces with the
        /// signed-in user's ID when the query runs, so one query serves every user.
        /// </summary>
        private Query CreateQueryWhereResponsibleIsCurrentUser()
        {
            Query query = new Query();

            ComplexExpression whereExpression = new ComplexExpression();
            // Or rather than And, so an item matches for a user who is either its responsible
            // person or its author, not only for one who is both.
            whereExpression.Operator = Operator.Or;
            whereExpression.Expressions.Add(new Filter(FilterType.Eq, "Responsible", "<UserID Type=\"Integer\" />", FilterValueType.Integer));
            whereExpression.Expressions.Add(new Filter(FilterType.Eq, "Author", "<UserID Type=\"Integer\" />", FilterValueType.Integer));

            query.Where = whereExpression;

            return query;
        }

        /// <summary>
        /// Builds a CAML query that keeps only items whose content type is named Папка, compared as
        /// plain text, so it depends on the content type showing exactly that name.
        /// </summary>
        private Query CreateQueryJustFolder() {
            Query query = new Query();
            query.Where = new Filter(FilterType.Eq,"ContentType", "Папка", FilterValueType.Text);
            return query;
        }


        /// <summary>
        /// Declares the three lists and their columns on the model, then calls ConfigureUpgrade.
        /// Each column's InternalName here matches a column created by an upgrade step (DocNumber,
        /// RegistrationData and FolderPath in 0→1, Counter and Template in 7→8, ConnectDocs in
        /// 9→10), while Title is the list's built-in column.
        /// </summary>
        public void Configure(DataModel dataModel)
        {
            // Registration card list: DocNumber and FolderPath have no PropertyType,
            // RegistrationData is DateTime to match the DateOnly site column from 0→1, and
            // ConnectDocs is SPFieldLookupValueCollection because the 9→10 lookup allows several
            // values, each a lookup ID paired with a title.
            dataModel
                .Module("OfficeDocuments")                
                            .List(new ListDefinition
                // Характеристики списка Регистрационные карточки:
                {
                    Title = "Регистрационные карточки",
                    InternalName = officeDocumentsInternalName
                })
                // Характеристики поля "Номер":
                .Column(new ColumnDefinition
                {
                    InternalName = "DocNumber",
                    DisplayName = "Номер",
                })
                // Характеристики поля "Дата регистрации":
                .Column(new ColumnDefinition
                {
                    InternalName = "RegistrationData",
                    DisplayName = "Дата регистрации",
                    PropertyType = typeof(DateTime),
                })
                // Характеристики поля "Связанные документы":
                .Column(new ColumnDefinition
                {
                    InternalName = "ConnectDocs",
                    DisplayName = "Связанные документы",
                    PropertyType = typeof(SPFieldLookupValueCollection)
                })
                 // Характеристики поля "Папка":
                 .Column(new ColumnDefinition
                 {
                     InternalName = "FolderPath",
                     DisplayName = "Папка",
                 })
            ;

            // Counters list: Counter is declared as Int32, matching the whole-number column with
            // minimum 0 added in 7→8; the list itself is created in 6→7.
            dataModel
                                .Module("OfficeDocuments")
                // Характеристики списка Счетчики:
                                .List(new ListDefinition
                 {
                     Title = "Счетчики",
                     InternalName = "Counters"
                 })
                 // Характеристики поля "Название":
                 .Column(new ColumnDefinition
                 {
                     InternalName = "Title",
                     DisplayName = "Название",
                 })
                 // Характеристики поля "Значение счетчика":
                 .Column(new ColumnDefinition
                 {
                     InternalName = "Counter",
                     DisplayName = "Значение счетчика",
                     PropertyType = typeof(Int32)
                 })
             ;

            // Numbering templates list: pairs each item's Title with its Template text, which 7→8
            // creates as a required text column.
            dataModel
                                .Module("OfficeDocuments")
                // Характеристики списка шаблонов нумерации:
                                .List(new ListDefinition
                 {
                     Title = "Шаблоны нумерации",
                     InternalName = "Numeration_templates"
                 })
                 // Характеристики поля "Название":
                 .Column(new ColumnDefinition
                 {
                     InternalName = "Title",
                     DisplayName = "Название",
                 })
                .Column(new ColumnDefinition
                // Характеристики поля "Шаблон":
                {
                    InternalName = "Template",
                    DisplayName = "Шаблон",
                })
            ;
            // Upgrade steps are registered only through this call, so every caller of Configure
            // gets both the definitions and the full chain.
            ConfigureUpgrade(dataModel);
        }

        /// <summary>
        /// Метод определяет процедуры обновления для офисных документов
        /// </summary>
        /// <param name="dataModel"></param>
        private void ConfigureUpgrade(DataModel dataModel)
        {
            // The version pairs run from 0→1 up to 16→17 with no gap, each starting where the
            // previous one ends, so a new step here would be Upgrade(17, 18, ...). This first step
            // creates four site columns in the КорпДок group; 2→3 finds them by these display
            // names, so a name changed here must also change there.
            dataModel.Module("OfficeDocuments")
                            .Upgrade(0, 1, "")
                            .Do(new AddColumnToSite
                {
                    // Тип поля "Номер": однострочный текст
                    FieldType = SPFieldType.Text,
                    DisplayName = "Номер",
                    InternalName = "DocNumber",
                    GroupDescription = "КорпДок",
                    IsRequired = false,
                })
                .Do(new AddColumnToSite
                {
                    // Тип поля "Дата регистрации": календарь
                    FieldType = SPFieldType.DateTime,
                    DisplayName = "Дата регистрации",
                    InternalName = "RegistrationData",
                    GroupDescription = "КорпДок",
                    DateTimeFormat = SPDateTimeFieldFormatType.DateOnly
                })
                .Do(new AddColumnToSite
                {
                    // Тип поля "Папка" : однострочный текст
                    FieldType = SPFieldType.Text,
                    DisplayName = "Папка",
                    InternalName = "FolderPath",
                    GroupDescription = "КорпДок",
                })
                .Do(new AddColumnToSite
                {
                    // Тип поля "Документ": гиперссылка
                    FieldType = SPFieldType.URL,
                    DisplayName = "Документ",
                    InternalName = "DocumentLink",
                    GroupDescription = "КорпДок",
                })
            ;

            // Card content type based on Элемент, the item type; the three types made in 4→5 name
            // it as their parent by ContentTypeName, and their IDs begin with this ID, so changing
            // it here would leave them no longer extending it.
            dataModel.Module("OfficeDocuments")
                .Upgrade(1, 2, "")
                .Do(new CreateContentType
                // Тип содержимого списка Регистрационные карточки
                {
                    ContentTypeName = "Регистрационная карточка",
                    Group = "КорпДок",
                    ContentTypeId = new SPContentTypeId("0x0108007F582C9E4E1440A8BB330846C9D5B3FA"),
                    ParentContentTypeName = "Элемент"                                     
                })
            ;

            // Adds the four columns from 0→1 to the card content type by display name, so it needs
            // both 0→1 and 1→2 to have run; the three child types are only created in 4→5, after
            // this, so they start with these columns taken from their parent.
            dataModel.Module("OfficeDocuments")
                .Upgrade(2, 3, "")
                .Do(new AddColumnToContentType
                // Содержимое полей Регистрационной карточки
                {
                    ContentTypeName = "Регистрационная карточка", // имена тоже бъются, InternalName для полей берется из displayName
                    FieldsDisplayNames = new[] { "Номер", "Дата регистрации", "Папка", "Документ" }
                })
            ;

            // Creates the registration card list as a generic list shown on Quick Launch, with
            // folder creation enabled so cards can be kept in folders.
            dataModel.Module("OfficeDocuments")
                // Создание списка 'Регистрационные карточки'
                .Upgrade(3, 4, "")
                .Do(new CreateList
                {
                    Title = "Регистрационные карточки",
                    InternalName = officeDocumentsInternalName,
                    Description = "Каталог внутренних документов компании",
                    IsOnQuickLaunch = true,
                    ListTemplateType = SPListTemplateType.GenericList,
                    EnableFolderCreation = true
                })

            ;
            // Creates the incoming, outgoing and internal-document card types under the card type,
            // then adds Контрагент to the incoming and outgoing types only; the
            // AddColumnToContentType actions come after the three CreateContentType actions
            // because they look those types up by name.
            dataModel.Module("OfficeDocuments")
                            .Upgrade(4, 5, "")
                            .Do(new CreateContentType
                            {
                                ContentTypeName = "Регистрационная карточка. Входящее",
                                Group = "КорпДок",
                                ParentContentTypeName = "Регистрационная карточка",
                                ContentTypeId = new SPContentTypeId("0x0108007F582C9E4E1440A8BB330846C9D5B3FA00A499CF554FFC45318709C382AFA0DAA5")
                            })
                            .Do(new CreateContentType
                            {
                                ContentTypeName = "Регистрационная карточка. Исходящее",
                                Group = "КорпДок",
                                ParentContentTypeName = "Регистрационная карточка",
                                ContentTypeId = new SPContentTypeId("0x0108007F582C9E4E1440A8BB330846C9D5B3FA00C79B795743C843ADAD8BF02262F146A5")
                            })
                            .Do(new CreateContentType
                            {
                                ContentTypeName = "Регистрационная карточка. Внутренние документы",
                                Group = "КорпДок",
                                ParentContentTypeName = "Регистрационная карточка",
                                ContentTypeId = new SPContentTypeId("0x0108007F582C9E4E1440A8BB330846C9D5B3FA001711811F27B147ED8BD70988040E9441")
                            })
                            .Do(new AddColumnToContentType
                            // Содержимое типа Регистрационная карточка. Входящее
                            {
                                ContentTypeName = "Регистрационная карточка. Входящее", // имена тоже бъются, InternalName для полей берется из displayName
                                FieldsDisplayNames = new[] { "Контрагент" },
                                isRootWebField = true
                            })
                            .Do(new AddColumnToContentType
                            // Содержимое типа Регистрационная карточка. Исходящее
                            {
                                ContentTypeName = "Регистрационная карточка. Исходящее", // имена тоже бъются, InternalName для полей берется из displayName
                                FieldsDisplayNames = new[] { "Контрагент" },
                                isRootWebField = true
                            })
                        ;

            // Attaches the three child types to the card list and then removes Элемент, the item
            // type the generic list started with, so each new card must be one of the three kinds;
            // the parent card type itself is never attached. Adding comes before removing within
            // the step.
            dataModel.Module("OfficeDocuments")
                .Upgrade(5, 6, "")
                .Do(new AddContentTypesToList
                    {
                        ListInternalName = officeDocumentsInternalName,
                        ContentTypeNames = new[]
                        {
                            "Регистрационная карточка. Входящее",
                            "Регистрационная карточка. Исходящее",
                            "Регистрационная карточка. Внутренние документы"
                        }
                    })
                .Do(new DeleteContentTypesFromList
                    {
                        ListInternalName = officeDocumentsInternalName,
                        ContentTypeName = new[] { "Элемент" }
                    })
            ;

            // Creates the two supporting lists for automatic numbering, kept off Quick Launch;
            // their definitions in Configure use the same internal names, Counters and
            // Numeration_templates.
            dataModel.Module("OfficeDocuments")
                .Upgrade(6, 7, "")
                .Do(new CreateList
                {
                    Title = "Счетчики",
                    Description = "Счетчики для автонумерации",
                    InternalName = "Counters",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList
                })
                .Do(new CreateList
                {
                    Title = "Шаблоны нумерации",
                    Description = "Шаблоны для автонумерации документов",
                    InternalName = "Numeration_templates",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.GenericList
                })
            ;

            // The number column has no decimals and a minimum of 0 and holds each counter's
            // current value; only Min is set, so the column puts no upper limit on it. Template is
            // required, so a template item cannot be saved without its text.
            dataModel.Module("OfficeDocuments")
                .Upgrade(7, 8, "")
                .Do(new AddNumberColumnToList
                {
                    ListInternalName = "Counters",
                    InternalName = "Counter",
                    DisplayName = "Значение счетчика",
                    CountDecimalPlaces = SPNumberFormatTypes.NoDecimal,
                    Min = 0,
                })
                .Do(new AddTextColumnToList
                {
                    ListInternalName = "Numeration_templates",
                    InternalName = "Template",
                    DisplayName = "Шаблон",
                    Required = true
                })
            ;
            // Orders each list's default view as the item title followed by its value; LinkTitle
            // is the built-in computed title column that links to the item, which is why it is
            // listed instead of Title.
            dataModel.Module("OfficeDocuments")
                    .Upgrade(8, 9, "")
                    .Do(new SetDefaultViewColumnInOrder
                    {
                        ListInternalName = "Counters",
                        InternalNames = new[] { "LinkTitle", "Counter" }
                    })
                    .Do(new SetDefaultViewColumnInOrder
                    {
                        ListInternalName = "Numeration_templates",
                        InternalNames = new[] { "LinkTitle", "Template" }
                    })
                ;

            // Adds ConnectDocs as a multi-value lookup from the card list to itself on Title, so
            // one card can link to many other cards; once 14→15 renames Title to Номер документа,
            // the links show those document numbers.
            dataModel.Module("OfficeDocuments")
                .Upgrade(9, 10, "")
                .Do(new AddLookupColumnWithPicker
                {
                    InternalName = "ConnectDocs",
                    DisplayName = "Связанные документы",
                    IsMultipleValue = true,
                    ListInternalName = officeDocumentsInternalName,
                    LookupListFieldName = "Title",
                    LookupListInternalName = officeDocumentsInternalName,
                    SearchFields = new List<string> { "Title" }
                })
            ;

            // Sets the card list's default view columns; DocumentLink comes from 0→1 and
            // ConnectDocs from 9→10, so both must exist before this step runs.
            dataModel.Module("OfficeDocuments")
                    .Upgrade(10, 11, "")
                    .Do(new SetDefaultViewColumnInOrder
                    {
                        ListInternalName = officeDocumentsInternalName,
                        InternalNames = new[]
                        {
                            "DocIcon",
                            "LinkTitle",
                            "Contractor",
                            "ConnectDocs",
                            "DocumentLink"
                        }
                    })
            ;

            // ConnectDocs was added to the list in 9→10, after the card types were attached in
            // 5→6, so this step adds it to the list's content types as well, letting the forms set
            // in 12→13 include it.
            dataModel.Module("OfficeDocuments")
            .Upgrade(11, 12, "")
            .Do(new AddFieldToListsContentTypes
            {
                InternalName = "ConnectDocs",
                ListInternalName = officeDocumentsInternalName,
            })
            ;

            // Sets the field order on the new, display and edit forms. The new form starts with
            // DocNumber, while the display and edit forms start with Title; the other five entries
            // are the same on all three.
            dataModel.Module("OfficeDocuments")
            .Upgrade(12, 13, "")
            .Do(new SetViewColumnInForm
            {
                ListInternalName = officeDocumentsInternalName,
                PageType = PAGETYPE.PAGE_NEWFORM,
                InternalNames = new[] 
                {
                    "DocNumber",
                    "RegistrationData",
                    "FolderPath",
                    "Contractor",
                    "ConnectDocs",
                    "DocumentLink"
                }
            })
            .Do(new SetViewColumnInForm
            {
                ListInternalName = officeDocumentsInternalName,
                PageType = PAGETYPE.PAGE_DISPLAYFORM,
                InternalNames = new[] 
                {
                    "Title",
                    "RegistrationData",
                    "FolderPath",
                    "Contractor",
                    "ConnectDocs",
                    "DocumentLink"
                }
            })
            .Do(new SetViewColumnInForm
            {
                ListInternalName = officeDocumentsInternalName,
                PageType = PAGETYPE.PAGE_EDITFORM,
                InternalNames = new[] 
                {
                    "Title",
                    "RegistrationData",
                    "FolderPath",
                    "Contractor",
                    "ConnectDocs",
                    "DocumentLink"
                }
            })
            ;

            // Adds a stylesheet and scripts to the card list's All Items page. JSLink entries are
            // separated by |, and jQuery is listed first because the scripts after it build on it.
            // WebPartTitle equals the list title, the title the list view web part on that page
            // carries.
            dataModel.Module("OfficeDocuments")
            .Upgrade(13, 14, "")
            .Do(new AddCSSToPage
            {
                PageUrl = "Lists/Office_documents/AllItems.aspx",
                CSSPath = "/_layouts/15/DALTEDOR.OfficeDocuments/css/daltedor.OfficeDocs.css"
            })
            .Do(new SetXsltListWebPartJSLink
            {
                WebPartTitle = "Регистрационные карточки",
                PageRelativeUrl = "Lists/Office_documents/AllItems.aspx",
                JSLinkURL = "/_layouts/15/jQuery/jquery-1.9.1.min.js"
                    + "|/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js"
                    + "|/_layouts/15/DALTEDOR.OfficeDocuments/js/daltedor.OfficeDocsRibbon.js"
            })
            ;

            // Changes only the display name of the built-in Title column; its internal name stays
            // Title, so the views, forms and ConnectDocs lookup that refer to Title keep working.
            dataModel.Module("OfficeDocuments")
            .Upgrade(14, 15, "")
            .Do(new RenameListColumn
            {
                InternalName = "Title",
                NewDisplayName = "Номер документа",
                ListInternalName = officeDocumentsInternalName,
                IsLibrary = false
            })
            ;

            // Puts a Content Editor web part on the All Items page whose content is the script
            // RibbonService builds from the list title and the tab ID Ribbon.OfficeDocsListTab;
            // the title passed must stay equal to the list's Title.
            dataModel.Module("OfficeDocuments")
            .Upgrade(15, 16, "")
            .Do(new AddContentEditorWebPartToPage()
            {
                PageUrl = "/Lists/Office_documents/AllItems.aspx",
                Content = RibbonService.GetHideStandardListRibbonScript(
                    "Регистрационные карточки",
                    "Ribbon.OfficeDocsListTab")
            })
            ;

            // Markup for the edit form's Content Editor web part. Script tags load in document
            // order, so jQuery comes first, ahead of the jstree plugin files that build on it, and
            // the stylesheet link comes last.
            var jsScriptsContent = "<script type=\"text/javascript\" src=\"/_layouts/15/jQuery/jquery-1.10.2.min.js\"></script>"
                    + "<script type=\"text/javascript\" src=\"/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js\"></script>"
                    + "<script type=\"text/javascript\" src=\"/_layouts/15/DALTEDOR.OfficeDocuments/js/OfficeDocumentsNewCSR.js\"></script>"
                    + "<script type=\"text/javascript\" src=\"/_layouts/15/jQuery/jstree/jquery.jstree.js\"></script>"
                    + "<script type=\"text/javascript\" src=\"/_layouts/15/jQuery/jstree/jquery.jstree.sp.js\"></script>"
                    + "<script type=\"text/javascript\" src=\"/_layouts/15/Daltedor.TaskExecution/js/jquery.jstree.docstore.js\"></script>"
                    + "<link rel=\"stylesheet\" type=\"text/css\" href=\"/_layouts/15/DALTEDOR.TaskExecution/css/FormsViewStyle.css\">";
            // Adds a web part titled daltedor.js_scripts to both the edit form and the new form,
            // each at DestZoneIndex 3. The new form's markup is written inline rather than reusing
            // jsScriptsContent: it also loads SPServices and SubmitAndRedirectNewForm.js and
            // leaves out jquery.jstree.sp.js, so a change meant for both forms must be made in
            // both places.
            dataModel.Module("OfficeDocuments")
            .Upgrade(16, 17, "")
            .Do(new AddContentEditorWebPartToListForm()
            {
                ListInternalName = officeDocumentsInternalName,
                WebPartTitle = "daltedor.js_scripts",
                DestZoneIndex = 3,
                IsLibrary = false,
                PageType = PAGETYPE.PAGE_EDITFORM,
                Content = jsScriptsContent
            })
            .Do(new AddContentEditorWebPartToListForm()
            {
                ListInternalName = officeDocumentsInternalName,
                WebPartTitle = "daltedor.js_scripts",
                DestZoneIndex = 3,
                IsLibrary = false,
                PageType = PAGETYPE.PAGE_NEWFORM,
                Content = "<script type=\"text/javascript\" src=\"/_layouts/15/jQuery/jquery-1.10.2.min.js\"></script>"
                     + "<script type=\"text/javascript\" src=\"/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js\"></script>"
                     + "<script type=\"text/javascript\" src=\"/_layouts/15/DALTEDOR.OfficeDocuments/js/OfficeDocumentsNewCSR.js\"></script>"
                     + "<script type=\"text/javascript\" src=\"/_layouts/15/DALTEDOR.OfficeDocuments/js/jquery.SPServices-2014.01.js\"></script>"
                     + "<script type=\"text/javascript\" src=\"/_layouts/15/DALTEDOR.Typical/js/SubmitAndRedirectNewForm.js\"></script>"
                     + "<script type=\"text/javascript\" src=\"/_layouts/15/jQuery/jstree/jquery.jstree.js\"></script>"
                     + "<script type=\"text/javascript\" src=\"/_layouts/15/Daltedor.TaskExecution/js/jquery.jstree.docstore.js\"></script>"
                     + "<link rel=\"stylesheet\" type=\"text/css\" href=\"/_layouts/15/DALTEDOR.TaskExecution/css/FormsViewStyle.css\">"
            })
            ;
        }
    }
}
