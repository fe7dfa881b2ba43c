/*
 * Describes a SharePoint address-book module on a DataModel in two parts. The first part declares
 * the current shape of three lists: contacts, departments and a picture library of office plans,
 * each with its columns and the .NET types their values map to. The second part registers
 * versioned upgrade steps that create those lists and add columns, views, scripts, styles, web
 * parts and event receivers. Configure is the entry point; it calls ConfigureUpgrade, which calls
 * one virtual method per list. Every step is on the same module, and their version pairs join
 * across the three methods into one unbroken chain from 0 to 26.
 */
using DALTEDOR.Caml;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Microsoft.SharePoint;
using DALTEDOR.Phones.SharePointDataModel;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using System;

namespace DALTEDOR.Phones.SharePointDataModel
{
    /// <summary>
    /// Holds no instance state. Every method works only on the DataModel passed in, so one instance
    /// can configure any number of models.
    /// </summary>
    public class PhonesDataModelConfigurator
    {
        /// <summary>
        /// This is the key passed to every Module call, so all lists and upgrade steps below belong
        /// to one module and share one version sequence. It has the same value as
        /// PHONES_LIST_INTERNAL_NAME but a different role.
        /// </summary>
        public const string PHONES_MODULE_NAME = "Phones";
        /// <summary>
        /// Internal names are the keys that upgrade steps use to find a list, and lookups use them
        /// to point at another list. Many steps write the literal "Phones" instead of this
        /// constant, so changing the constant alone would leave those steps on the old name.
        /// </summary>
        public const string PHONES_LIST_INTERNAL_NAME = "Phones";
        public const string DEPARTMENTS_LIST_INTERNAL_NAME = "Departments";
        /// <summary>
        /// Titles are the user-facing list names. Lists are found by internal name, not by title.
        /// </summary>
        public const string PHONES_LIST_TITLE = "Адресная книга";
        public const string DEPARTMENTS_LIST_TITLE = "Структура компании";
        public const string IMAGES_OFFICE_PLANS_LIBRARY_TITLE = "Планы офиса";
        /// <summary>
        /// Used both as the library's internal name and as the lookup target of PlanImageLookup in
        /// upgrade 25→26.
        /// </summary>
        public const string IMAGES_OFFICE_PLANS_LIBRARY_INTERNAL_NAME = "OfficePlans";

        /// <summary>
        /// Declares the three list definitions on the module first and then registers every upgrade
        /// step on the same model.
        /// </summary>
        public void Configure(DataModel dataModel)
        {
            #region Phones

            // Columns that set PropertyType bind to SharePoint value types (user, lookup, URL) or
            // to primitives. Those without it take whatever the definition uses by default. _Photo
            // is the only column here that also sets PropertyName, giving it "Photo" instead of
            // its internal name.
            dataModel.Module(PHONES_MODULE_NAME).List(new ListDefinition() { Title = PHONES_LIST_TITLE, InternalName = PHONES_LIST_INTERNAL_NAME })
                .Column(new ColumnDefinition() { InternalName = "Title", DisplayName = "Фамилия" })
                .Column(new ColumnDefinition() { InternalName = "FirstName", DisplayName = "Имя" })
                .Column(new ColumnDefinition() { InternalName = "FullName", DisplayName = "Полное имя" })
                .Column(new ColumnDefinition() { InternalName = "WorkPhone", DisplayName = "Рабочий телефон" })
                .Column(new ColumnDefinition() { InternalName = "Email", DisplayName = "Адрес электронной почты" })
                .Column(new ColumnDefinition() { InternalName = "Company", DisplayName = "Организация" })
                .Column(new ColumnDefinition() { InternalName = "JobTitle", DisplayName = "Должность" })
                .Column(new ColumnDefinition() { InternalName = "Office", DisplayName = "Расположение" })
                .Column(new ColumnDefinition() { InternalName = "HomePhone", DisplayName = "Домашний телефон" })
                .Column(new ColumnDefinition() { InternalName = "FIO", DisplayName = "ФИО" })
                .Column(new ColumnDefinition() { InternalName = "WorkCountry", DisplayName = "Страна" })
                .Column(new ColumnDefinition() { InternalName = "WorkCity", DisplayName = "Город" })
                .Column(new ColumnDefinition() { InternalName = "WorkAddress", DisplayName = "Адрес" })
                .Column(new ColumnDefinition() { InternalName = "CellPhone", DisplayName = "Мобильный телефон" })
                .Column(new ColumnDefinition() { InternalName = "WorkFax", DisplayName = "Номер факса" })
                .Column(new ColumnDefinition() { InternalName = "WorkZip", DisplayName = "Индекс" })
                .Column(new ColumnDefinition() { InternalName = "Comments", DisplayName = "Заметки" })
                .Column(new ColumnDefinition() { InternalName = "UserLookup", DisplayName = "Пользователь", PropertyType = typeof(SPFieldUserValue)})
                .Column(new ColumnDefinition() { InternalName = "DepartmentLookup", DisplayName = "Подразделение", PropertyType = typeof(SPFieldLookupValue)})
                .Column(new ColumnDefinition() { InternalName = "_Photo", DisplayName = "Фотография контакта", PropertyType = typeof(SPFieldUrlValue), PropertyName = "Photo" })
                .Column(new ColumnDefinition() { InternalName = "Birthday", DisplayName = "День рождения", PropertyType = typeof(DateTime)})
                .Column(new ColumnDefinition() { InternalName = "Grade", DisplayName = "Грейд", PropertyType = typeof(Int32)})
                .Column(new ColumnDefinition() { InternalName = "BdDay", DisplayName = "День_рождения", PropertyType = typeof(Int32)})
                .Column(new ColumnDefinition() { InternalName = "BdMonth", DisplayName = "Месяц_рождения", PropertyType = typeof(BirthdayType)})
                .Column(new ColumnDefinition() { InternalName = "IsUserOnPlan", DisplayName = "Сотрудник есть на плане", PropertyType = typeof(Boolean) })
                .Column(new ColumnDefinition() { InternalName = "LeftOffset", DisplayName = "Позиция на плане (отступ слева %)", PropertyType = typeof(Double)})
                .Column(new ColumnDefinition() { InternalName = "TopOffset", DisplayName = "Позиция на плане (отступ сверху %)", PropertyType = typeof(Double)})
                .Column(new ColumnDefinition() { InternalName = "PlanImageLookup", DisplayName = "Изображение плана", PropertyType = typeof(SPFieldLookupValue)});
            
            // ManagerName is marked read-only because upgrade 4→5 creates it as a dependent lookup
            // of Manager. Its value is projected from the Phones item that Manager points to, so
            // it cannot be written directly.
            dataModel.Module(PHONES_MODULE_NAME).List(new ListDefinition() { Title = DEPARTMENTS_LIST_TITLE, InternalName = DEPARTMENTS_LIST_INTERNAL_NAME })
                .Column(new ColumnDefinition() { InternalName = "Title", DisplayName = "Название" })
                .Column(new ColumnDefinition() { InternalName = "ParentDepartment", DisplayName = "Родительское подразделение", PropertyType = typeof(SPFieldLookupValue) })
                .Column(new ColumnDefinition() { InternalName = "Manager", DisplayName = "Фамилия руководителя", PropertyType = typeof(SPFieldLookupValue) })
                .Column(new ColumnDefinition() { InternalName = "ManagerName", DisplayName = "Имя руководителя", PropertyType = typeof(SPFieldLookupValue), IsReadOnly = true })
                .Column(new ColumnDefinition() { InternalName = "Amount", DisplayName = "Численность", PropertyType = typeof(int) })
                .Column(new ColumnDefinition() { InternalName = "IsOnDepartmentPage", DisplayName = "Отображать на странице подразделения", PropertyType = typeof(bool) });

            // FileRef is SharePoint's built-in server-relative file URL of each library item.
            dataModel.Module(PHONES_MODULE_NAME).List(new ListDefinition() { Title = IMAGES_OFFICE_PLANS_LIBRARY_TITLE, InternalName = IMAGES_OFFICE_PLANS_LIBRARY_INTERNAL_NAME })
                .Column(new ColumnDefinition() { InternalName = "Title", DisplayName = "Название" })
                .Column(new ColumnDefinition() { InternalName = "FileRef", DisplayName = "Путь" });

            #endregion

            // Registers the upgrade chain on the same model right after the definitions.
            ConfigureUpgrade(dataModel);
        }

        /// <summary>
        /// Not virtual, so the call order of the three per-list methods is fixed here. Subclasses
        /// can change what each list's steps contain by overriding one of them, but not this order.
        /// </summary>
        protected void ConfigureUpgrade(DataModel dataModel)
        {
            // Call order differs from version order. Departments holds 0→3, 9→12 and 20→21, phones
            // holds 3→9, 12→20 and 22→26, and images holds 21→22. A new step must take the next
            // free pair, 26→27, so the chain stays gap-free across all three methods.
            DepartmentsListConfigureUpgrade(dataModel);
            PhonesListConfigureUpgrade(dataModel);
            ImagesOfficePlansConfigureUpgrade(dataModel);
        }

        /// <summary>
        /// Virtual so a derived configurator can replace or extend the contact list's steps.
        /// Several steps here also change the Departments list, because they depend on Phones
        /// existing.
        /// </summary>
        protected virtual void PhonesListConfigureUpgrade(DataModel dataModel)
        {
            // Creates the contact list from the Contacts template. That template supplies built-in
            // fields such as FirstName, WorkPhone and Email, which later steps and views refer to
            // without adding them.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(3, 4, "")
                .Do(new CreateList() { Title = PHONES_LIST_TITLE, Description = "Контактная информация всех сотрудников ", InternalName = "Phones", IsOnQuickLaunch = true, ListTemplateType = SPListTemplateType.Contacts });

            // This step needs both lists. The Departments list exists from step 0→1 and Phones
            // from 3→4, so lookups can point in both directions here. ManagerName must come after
            // Manager, because it projects the FirstName of the Phones item that Manager
            // references.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(4, 5, "")
                .Do(new AddSiteColumnToList() { InternalName = "Office", ListInternalName = "Phones" })
                .Do(new AddSiteColumnToList() { InternalName = "Gender", ListInternalName = "Phones" })
                .Do(new AddSiteColumnToList() { InternalName = "_Photo", ListInternalName = "Phones" })
                .Do(new AddUserColumnToList() { InternalName = "UserLookup", DisplayName = "Пользователь", ListInternalName = "Phones" })
                .Do(new AddLookupColumnToList() { InternalName = "DepartmentLookup", DisplayName = "Подразделение", ListInternalName = "Phones", LookupListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME })
                .Do(new AddLookupColumnToList() { InternalName = "Manager", DisplayName = "Фамилия руководителя", ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, LookupListInternalName = "Phones", LookupListFieldName = "Title" })
                .Do(new AddDependedLookupFieldToList() { InternalName = "ManagerName", DisplayName = "Имя руководителя", ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, ParentLookupFieldInternalName = "Manager", LookupFieldInParentListInternalName = "FirstName" });

            // Turns off paging on the Phones default view with a row limit of 3000. It also adds
            // the manager columns from the previous step to the Departments default view.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(5, 6, "")
                .Do(new SetDefaultViewPaging { ListInternalName = "Phones", IsPaged = false, RowLimit = 3000 })
                .Do(new AddDefaultViewColumn() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, InternalName = "Manager" })
                .Do(new AddDefaultViewColumn() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, InternalName = "ManagerName" });

            // The calculated FIO joins the surname column, a space and the leading part of the
            // full name up to the position the search finds, minus one. The formula uses
            // Russian-locale function names and the columns' display names, so it depends on those
            // display names staying as written.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(6, 7, "")
                .Do(new AddCalculateColumnToList()
                {
                    ListInternalName = "Phones",
                    DisplayName = "ФИО",
                    InternalName = "FIO",
                    Formula = "=[Фамилия]&\" \"&ЛЕВСИМВ([Полное имя];ПОИСК(Фамилия;[Полное имя])-1)",
                    OutputType = Microsoft.SharePoint.SPFieldType.Text,
                });

            // Birth_date rebuilds each birthday in the fixed year 2000, so sorting by it orders by
            // month and day only. For example, 1985-03-07 becomes 2000-03-07. Because 2000 is a
            // leap year, a 29 February birthday stays valid. The view order listed last replaces
            // the default view's column order.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(7, 8, "")
                .Do(new AddSiteColumnToList() { InternalName = "Birthday", ListInternalName = "Phones" })
                .Do(new AddCalculateColumnToList()
                {
                    ListInternalName = "Phones",
                    DisplayName = "День_рождения_унифицир",
                    InternalName = "Birth_date",
                    Formula = "=ДАТА(2000;МЕСЯЦ([День рождения]);ДЕНЬ([День рождения]))",
                    OutputType = Microsoft.SharePoint.SPFieldType.DateTime,
                })
                .Do(new SetDefaultViewColumnInOrder() { InternalNames = new string[] { "_Photo", "LinkTitle", "FirstName", "JobTitle", "WorkPhone", "CellPhone", "Email", "DepartmentLookup", "Office", "UserLookup" , "Birth_date" }, ListInternalName = "Phones" });

            // Adds a birthdays web part to the right column of welcome.aspx at index 1. It also
            // adds the page script and stylesheet that go with it.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(8, 9, "")
                .Do(new AddCustomWebPartToPage()
                    {
                        PageUrl = "welcome.aspx",
                        IndexInZone = 1,
                        ZoneName = "RightColumn",
                        WebPartFileNameInGallery = "DALTEDOR.Phones_DaltedorBirthday",
                        WebPartTitle = "Дни рождения",
                        ChromeType = PartChromeType.TitleOnly,
                        TitleIconImageUrl = "/_layouts/15/images/DALTEDOR.Phones/birthday.png"
                    })
                .Do(new AddJavaScriptToPage() { PageUrl = "welcome.aspx", ScriptPath = "/_layouts/15/daltedor.birthdays.js" })
                .Do(new AddCSSToPage() { PageUrl = "welcome.aspx", CSSPath = "/_layouts/15/daltedor.birthdays.css" });

            // Adds IsOnDepartmentPage to Phones with default false. The same column on
            // Departments, added in step 11→12, defaults to true instead.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(12, 13, "")
                .Do(new AddBooleanColumnToList() { ListInternalName = "Phones", InternalName = "IsOnDepartmentPage", DefaultValue = false, DisplayName = "Отображать на странице подразделения" });

            // DepartmentSubsiteName projects a Departments column through DepartmentLookup. The
            // source column is matched by its display name, "Название подсайта отдела", which step
            // 11→12 creates, so that display name must stay unchanged. The site lookup
            // ResponsibleEmpl points at Phones by its "Полное имя" display name.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(13, 14, "")
                .Do(new AddLookupColumnToSite() { InternalName = "ResponsibleEmpl", DisplayName = "Ответственный", Group = "TALDELIO", IsMultipleValue = false, LookupListInternalName = "Phones", LookupListFieldDisplayName = "Полное имя" })
                .Do(new AddDependedLookupFieldToList() { ListInternalName = "Phones", isDisplayInDefaultView = false, DisplayName = "Название подсайта отдела", InternalName = "DepartmentSubsiteName", ParentLookupFieldInternalName = "DepartmentLookup", LookupFieldInParentList = "Название подсайта отдела" });

            // Grade has a minimum of 1 and is not required. ContactsGrade becomes the default
            // view, sorted by Grade from highest to lowest through CreateQueryByGrade, with up to
            // 5000 rows.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(14, 15, "")
                .Do(new AddNumberColumnToList() { ListInternalName = "Phones", InternalName = "Grade", DisplayName = "Грейд", Min = 1.0, CountDecimalPlaces = SPNumberFormatTypes.Automatic, Required = false, Description = "Позиция сотрудника в структуре должностей" })
                .Do(new AddViewToList() 
                { 
                    ListInternalName = "Phones", 
                    ViewInternalName = "ContactsGrade", 
                    DisplayName = "Сотрудники",
                    FieldsInternalNames = new string[] 
                    { 
                        "_Photo", "LinkTitle", "FirstName", "JobTitle", "WorkPhone", "CellPhone", "Email", "DepartmentLookup", "Office", "UserLookup", "Birth_date", "DepartmentSubsiteName", "Grade"
                    },
                    IsDefault = true,
                    ViewQuery = CreateQueryByGrade(),
                    RowLimit = 5000
                });

            // Builds the address-book page. It puts the Phones list view "Сотрудники" in the right
            // column and a department tree web part in the left. The pipe in JSLink separates
            // several script files in one value, and they are listed in the order they are
            // attached.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(15, 16, "")
                .Do(new AddViewToPage() 
                { 
                    DestPageRelativeUrl = "SitePages/Адресная книга.aspx", 
                    DestZoneIndex = 1, 
                    SourceListInternalName = "Phones",
                    WebPartTitle = PHONES_LIST_TITLE,
                    DestZoneName = "RightColumn",
                    TitleIconImageUrl = "/_layouts/15/images/DALTEDOR.Typical/company.png",
                    WebPartChromeType = PartChromeType.None,
                    ListViewTitle = "Сотрудники",
                    JSLink = "/_layouts/15/DALTEDOR.Phones/js/handlebars.js|/_layouts/15/DALTEDOR.Phones/js/DaltedorTemplatesConfigurator.js|/_layouts/15/DALTEDOR.Phones/js/DaltedorTemplatesConfiguration.js"
                })
                .Do(new AddCSSToPage()
                {
                    PageUrl = "SitePages/Адресная книга.aspx",
                    CSSPath = "/_layouts/15/DALTEDOR.Phones/daltedor.phonesSP.css"
                })
                .Do(new AddCustomWebPartToPage()
                    {
                        PageUrl = "SitePages/Адресная книга.aspx",
                        ZoneName = "LeftColumn",
                        IndexInZone = 0,
                        WebPartFileNameInGallery = "DALTEDOR.Phones_DaltedorDepartmentTree",
                        WebPartTitle = "Организационная структура",
                        ChromeType = PartChromeType.TitleOnly
                    });

            // Adds the department selection script to the same page that step 15→16 filled.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(16, 17, "")
                .Do(new AddJavaScriptToPage() { PageUrl = "SitePages/Адресная книга.aspx", ScriptPath = "/_layouts/15/DALTEDOR.Phones/js/phones/selectDepartment.js"});

            // Attaches two scripts to the Phones display form, in the order they are registered.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(17, 18, "Adding js to Phones display form")
                .Do(new AddJavaScriptToForm() { ListInternalName = PHONES_LIST_INTERNAL_NAME, ScriptPath = "/_layouts/15/DALTEDOR.Phones/js/daltedor.UserView.js", PageType = PAGETYPE.PAGE_DISPLAYFORM, IsLibrary = false })
                .Do(new AddJavaScriptToForm() { ListInternalName = PHONES_LIST_INTERNAL_NAME, ScriptPath = "/_layouts/15/jquery-1.9.1.js", PageType = PAGETYPE.PAGE_DISPLAYFORM, IsLibrary = false});
            // BdDay and BdMonth are hidden from every form, so standard forms never show or edit
            // them. Each month choice starts with a zero-padded number, so text order matches
            // calendar order: "09.Сентябрь" sorts before "10.Октябрь". The Birthdays view sorts
            // and groups by these two columns.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(18, 19, "Adding columns and view with query by Bd")
                .Do(new AddNumberColumnToList() { 
                    ListInternalName = "Phones", 
                    InternalName = "BdDay", 
                    DisplayName = "День_рождения",
                    CountDecimalPlaces = SPNumberFormatTypes.Automatic,
                    ShowInDisplayForm = false, 
                    ShowInEditForm = false, 
                    ShowInNewForm = false 
                })
                .Do(new AddChoiceColumnToList() { 
                    ListInternalName = "Phones", 
                    InternalName = "BdMonth", 
                    DisplayName = "Месяц рождения", 
                    ChoiceList = new String[] { "01.Январь", "02.Февраль", "03.Март", "04.Апрель", "05.Май", "06.Июнь", "07.Июль", "08.Август", "09.Сентябрь", "10.Октябрь", "11.Ноябрь", "12.Декабрь" },
                    DefaultValue = "12.Декабрь",
                    IsMultiChoice = false, 
                    ShowInDisplayForm = false, 
                    ShowInEditForm = false, 
                    ShowInNewForm = false })
                .Do(new AddViewToList() { 
                    ListInternalName = "Phones", 
                    ViewInternalName = "Birthdays", 
                    DisplayName = "Дни рождения", 
                    ViewQuery = CreateQueryByBirthday(),
                    FieldsInternalNames = new String[] 
                    { 
                        "_Photo", 
                        "LinkTitle", 
                        "FirstName", 
                        "JobTitle", 
                        "WorkPhone", 
                        "CellPhone", 
                        "Email", 
                        "DepartmentLookup", 
                        "Office", 
                        "Birth_date",
                        "DepartmentSubsiteName",
                        "Grade"
                    } });

            // Binds ItemAdding and ItemUpdating on Phones to the same receiver class. It is
            // resolved by assembly full name and class full name, so both strings must match the
            // deployed assembly exactly, or the receiver cannot be loaded.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(19, 20, "Adding ER to Phones list")
                .Do(new AddEventReceiverToList()
                {
                    InternalName = "Phones",
                    EventReceiverType = SPEventReceiverType.ItemAdding,
                    AssemblyFullName = "DALTEDOR.Phones, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.Phones.PhonesEventReceivers.PhonesEventReceiver"
                })
                .Do(new AddEventReceiverToList()
                {
                    InternalName = "Phones",
                    EventReceiverType = SPEventReceiverType.ItemUpdating,
                    AssemblyFullName = "DALTEDOR.Phones, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5",
                    ClassFullName = "DALTEDOR.Phones.PhonesEventReceivers.PhonesEventReceiver"
                });

            // Styles the Phones display form page only.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(22, 23, "")                
                .Do(new AddCSSToPage()
                {
                    PageUrl = "Lists/Phones/DispForm.aspx",
                    CSSPath = "/_layouts/15/DALTEDOR.Phones/daltedor.phonesPersonalView.css"
                });
                

            // Applies the same stylesheet to every Phones list view, not only the display form as
            // in the previous step.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(23, 24, "")
                .Do(new AddCSSToAllListViews()
                {
                    ListInternalName = "Phones",
                    CSSPath = "/_layouts/15/DALTEDOR.Phones/daltedor.phonesPersonalView.css"
                });

            // The two offsets are limited to the range 0 to 100 as percentages and keep five
            // decimal places. They are hidden from every form. IsUserOnPlan defaults to false, so
            // existing and new contacts start off the plan until it is set.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(24, 25, "Adding columns for storing information about employee position on plan")
                .Do(new AddNumberColumnToList()
                {
                    ListInternalName = PHONES_LIST_INTERNAL_NAME,
                    InternalName = "LeftOffset",
                    DisplayName = "Позиция на плане (отступ слева %)",
                    CountDecimalPlaces = SPNumberFormatTypes.FiveDecimals,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false,
                    ShowInNewForm = false,
                    Min = 0,
                    Max = 100
                })
                
                .Do(new AddNumberColumnToList()
                {
                    ListInternalName = PHONES_LIST_INTERNAL_NAME,
                    InternalName = "TopOffset",
                    DisplayName = "Позиция на плане (отступ сверху %)",
                    CountDecimalPlaces = SPNumberFormatTypes.FiveDecimals,
                    ShowInDisplayForm = false,
                    ShowInEditForm = false,
                    ShowInNewForm = false,
                    Min = 0,
                    Max = 100
                })

                .Do(new AddBooleanColumnToList()
                {
                    ListInternalName = PHONES_LIST_INTERNAL_NAME,
                    InternalName = "IsUserOnPlan",
                    DefaultValue = false,
                    DisplayName = "Сотрудник есть на плане"
                });

            // The target is the OfficePlans picture library created in step 21→22.
            // LookupListIsLibrary marks it as a document library rather than a plain list, so this
            // step must stay after 21→22.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(25, 26, "Adding columns for storing information about employee position on plan")
                .Do(new AddLookupColumnToList()
                {
                    InternalName = "PlanImageLookup",
                    DisplayName = "Изображение плана",
                    ListInternalName = PHONES_LIST_INTERNAL_NAME,
                    LookupListInternalName = IMAGES_OFFICE_PLANS_LIBRARY_INTERNAL_NAME,
                    LookupListIsLibrary = true
                });
        }

        /// <summary>
        /// Virtual so a derived configurator can change the Departments steps. The Manager and
        /// ManagerName columns on this list are added in PhonesListConfigureUpgrade, because they
        /// point at Phones.
        /// </summary>
        protected virtual void DepartmentsListConfigureUpgrade(DataModel dataModel)
        {
            // The first step of the module chain, from version 0. It creates Departments from the
            // generic list template.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(0, 1, "")
                .Do(new CreateList() { InternalName = DEPARTMENTS_LIST_INTERNAL_NAME, Title = DEPARTMENTS_LIST_TITLE, Description = "Подразделения компании и их связи", IsOnQuickLaunch = true, ListTemplateType = SPListTemplateType.GenericList });

            // ParentDepartment looks up into its own list, which makes departments a tree. Cascade
            // delete means deleting a department also deletes the departments that reference it as
            // parent, and theirs in turn.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(1, 2, "")
                .Do(new AddLookupColumnToList() { InternalName = "ParentDepartment", DisplayName = "Родительское подразделение", ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, LookupListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.Cascade })
                .Do(new AddNumberColumnToList() { InternalName = "Amount", DisplayName = "Численность", ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME })
                .Do(new AddSiteColumnToList() { InternalName = "WorkAddress", ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME})
                .Do(new AddSiteColumnToList() { InternalName = "Comments", ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME});

            // Shows the Amount column from the previous step in the default view.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(2, 3, "")
                .Do(new AddDefaultViewColumn() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, InternalName = "Amount" });

            // The Diagram view has an empty query, so no filter or sort is applied. It is unpaged
            // with up to 5000 rows. The scripts are attached by view title, which must equal the
            // view's DisplayName exactly. The stylesheet goes to all views of the list, not just
            // this one.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(9, 10, "")
                .Do(new AddViewToList() 
                { 
                    ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, 
                    DisplayName = "Организационная диаграмма", 
                    ViewInternalName = "Diagram", 
                    FieldsInternalNames = new string[] { "Title", "ParentDepartment", "Manager", "ManagerName", "Amount" }, 
                    IsDefault = false, 
                    ViewQuery = new Query(), 
                    Paged = false, 
                    RowLimit = 5000 
                })
                .Do(new AddJavaScriptToListView()
                {
                    ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME,
                    ViewTitle = "Организационная диаграмма",
                    ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.min.js"
                })
                .Do(new AddCSSToAllListViews()
                {
                    ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME,
                    CSSPath = "/_layouts/15/DALTEDOR.Departments/css/diagram.css"
                })
                .Do(new AddJavaScriptToListView()
                {
                    ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME,
                    ViewTitle = "Организационная диаграмма",
                    ScriptPath = "/_layouts/15/DALTEDOR.Departments/js/diagram.js"
                })
                .Do(new AddJavaScriptToListView()
                {
                    ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME,
                    ViewTitle = "Организационная диаграмма",
                    ScriptPath = "/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js"
                });

            // jQuery is registered before each form's own script on both the edit form and the new
            // form.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(10, 11, "")
                .Do(new AddJavaScriptToForm() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, PageType = PAGETYPE.PAGE_EDITFORM, ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.min.js" })
                .Do(new AddJavaScriptToForm() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, PageType = PAGETYPE.PAGE_EDITFORM, ScriptPath = "/_layouts/15/DALTEDOR.Departments/js/hideFields.js" })
                .Do(new AddJavaScriptToForm() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, PageType = PAGETYPE.PAGE_NEWFORM, ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.min.js" })
                .Do(new AddJavaScriptToForm() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, PageType = PAGETYPE.PAGE_NEWFORM, ScriptPath = "/_layouts/15/DALTEDOR.Departments/js/SetParentDepartment.js" });

            // DepartmentSubsiteName here is the source column that step 13→14 projects into Phones
            // by display name.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(11, 12, "")
                .Do(new AddTextColumnToList() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, InternalName = "DepartmentSubsiteName", DisplayName = "Название подсайта отдела" })
                .Do(new AddBooleanColumnToList() { ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME, InternalName = "IsOnDepartmentPage", DefaultValue = true, DisplayName = "Отображать на странице подразделения" });

            // Adds the org-tree script to the diagram view, found by title, and its stylesheet to
            // every Departments view.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(20, 21, "")
                .Do(new AddJavaScriptToListView()
                {
                    ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME,
                    ViewTitle = "Организационная диаграмма",
                    ScriptPath = "/_layouts/15/DALTEDOR.Departments/js/jsOrgTree.js"
                })
                .Do(new AddCSSToAllListViews()
                {
                    ListInternalName = DEPARTMENTS_LIST_INTERNAL_NAME,
                    CSSPath = "/_layouts/15/DALTEDOR.Departments/css/jsOrgTree.css"
                });
        }

        /// <summary>
        /// Virtual so a derived configurator can change how the office plans library is created.
        /// </summary>
        protected virtual void ImagesOfficePlansConfigureUpgrade(DataModel dataModel)
        {
            // Creates the library from the PictureLibrary template. It must exist before step
            // 25→26 adds the PlanImageLookup column that points to it.
            dataModel.Module(PHONES_MODULE_NAME)
                .Upgrade(21, 22, "")
                .Do(new CreateList() 
                { 
                    Title = IMAGES_OFFICE_PLANS_LIBRARY_TITLE, 
                    Description = "Библиотека для хранения планов офиса", 
                    InternalName = IMAGES_OFFICE_PLANS_LIBRARY_INTERNAL_NAME, 
                    IsOnQuickLaunch = true, 
                    ListTemplateType = SPListTemplateType.PictureLibrary 
                });
        }

        /// <summary>
        /// Builds the query for the Birthdays view in step 18→19.
        /// </summary>
        private Query CreateQueryByBirthday()
        {
            Query query = new Query();
            // Sorting by BdMonth first and BdDay second orders contacts by calendar date within
            // the year. This works because the month choices carry zero-padded prefixes.
            query.OrderBy.Add(new FieldReference("BdMonth"));
            query.OrderBy.Add(new FieldReference("BdDay"));
            // Grouping by the same month column gives one group per month, and each group is
            // already day-ordered by the second sort key.
            query.GroupBy.Add(new FieldReference("BdMonth"));

            return query;
        }
        /// <summary>
        /// Builds the query for the ContactsGrade view in step 14→15: a single descending sort on
        /// Grade with no filter.
        /// </summary>
        private Query CreateQueryByGrade()
        {
            Query query = new Query();
            FieldReference fref = new FieldReference("Grade");
            // Descending puts the highest grade first. For example, grades 1, 3 and 2 are listed
            // as 3, 2, 1.
            fref.SortOrder = Caml.SortOrder.Descending;
            query.OrderBy.Add(fref);

            return query;
        }
    }
    

   
}
