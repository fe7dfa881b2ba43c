/*
 * Builds the declarative data model for the stationery ordering module and the ordered chain of
 * upgrade steps that provision it on a SharePoint site. GetDataModel creates a fresh model and
 * passes it to Configure. Configure describes the columns and value types of the Sections,
 * OrdersElements, Orders and Catalog lists, then calls ConfigureUpgrade. ConfigureUpgrade
 * registers thirteen numbered steps, from 0→1 to 12→13, each starting at the version where the
 * previous one ends. Later steps depend on lists, columns, views and pages created by earlier
 * ones, so the steps and the actions inside each step must stay in their current order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using FluentRibbon.Definitions;
using FluentRibbon.Definitions.Controls;
using FluentRibbon.Libraries;
using System.Web.UI.WebControls.WebParts;
using DALTEDOR.SharePointDataModel.UpgradeElements.Ribbon;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.Caml;
using DALTEDOR.Core;

namespace DALTEDOR.OrderStationery.SharePointDataModel
{
    /// <summary>
    /// Holds no instance state, so one instance can be reused. Its public list-name constants are
    /// the internal names that the upgrade actions use to find lists.
    /// </summary>
    public class StationeryDataModelConfigurator
    {
        /// <summary>
        /// Имя модуля Канцтоваров.
        /// </summary>
        public const string MODULE_NAME_STATIONERY = "Stationery";

        /// <summary>
        /// Внутреннее имя списка Каталог.
        /// </summary>
        public const string CATALOG_LIST_NAME = "Catalog";

        /// <summary>
        /// Внутреннее имя списка Категории.
        /// </summary>
        public const string SECTION_LIST_NAME = "Sections";

        /// <summary>
        /// Внутреннее имя списка Заказы.
        /// </summary>
        public const string ORDERS_LIST_NAME = "Orders";

        /// <summary>
        /// Внутреннее имя списка Элементы заказов.
        /// </summary>
        public const string ORDERS_ELEMENTS_LIST_NAME = "OrdersElements";

        /// <summary>
        /// Внутреннее имя списка Библиотека шаблонов канцтоваров.
        /// </summary>
        public const string TEMPLATE_LIST_NAME = "StationeryTemplateLibrary";

        /// <summary>
        /// Папка шаблона бланка заказа в каталоге компонента (15\TEMPLATE\FEATURES)
        /// </summary>
        private static readonly string templatesFolder = Path.Combine(SPUtility.GetVersionedGenericSetupPath("TEMPLATE", 15),
            "FEATURES", "DALTEDOR.OrderStationery_DALTEDOR.Typical.Stationery", "TemplateFiles");

        /// <summary>
        /// Возвращает актуальную модель данных.
        /// </summary>
        /// <returns>Объект модели данных.</returns>
        public DataModel GetDataModel()
        {
            // A new model is built on every call, so callers never share or mutate a previously
            // returned instance.
            DataModel dataModelDefinition = new DataModel("StationeryDataModel");
            // Fills in both the list descriptions and the upgrade chain, because Configure ends by
            // calling ConfigureUpgrade.
            Configure(dataModelDefinition);
            return dataModelDefinition;
        }

        /// <summary>
        /// Создает модель данных Канцтоваров.
        /// </summary>
        /// <param name="dataModel">Родительская модель данных (DataModel).</param>        
        public void Configure(DataModel dataModel)
        {
            // Each Module call with the same name appears to add another list to the same module.
            // The list definitions only describe column names and value types for code that reads
            // items; the SharePoint lists and fields themselves are created by the upgrade actions
            // below.
            dataModel.Module(MODULE_NAME_STATIONERY)
            // Категории
                .List(new ListDefinition { InternalName = SECTION_LIST_NAME, Title = "Категории" })
                .Column(new ColumnDefinition
                 {
                     InternalName = "CatalogLink",
                     DisplayName = "Название",
                     PropertyType = typeof(SPFieldUrlValue)
                 })
                .Column(new ColumnDefinition
                 {
                     InternalName = "Title",
                     DisplayName = "Название"
                 });


            // The lookup-typed columns here (StationeryOrder, CatalogElement, Nomenclature) match
            // the lookup and dependent lookup fields added to OrdersElements in step 1→2.
            // Nomenclature is read-only because its value is projected from the catalog item
            // selected in CatalogElement.
            dataModel.Module(MODULE_NAME_STATIONERY)
            // Элементы заказов
                .List(new ListDefinition { InternalName = ORDERS_ELEMENTS_LIST_NAME, Title = "Элементы заказов" })                
                .Column(new ColumnDefinition
                {
                    DisplayName = "Заказ",
                    InternalName = "StationeryOrder",
                    PropertyType = typeof(SPFieldLookupValue)
                })
                .Column(new ColumnDefinition
                {
                    DisplayName = "Наименование",
                    InternalName = "CatalogElement",
                    PropertyType = typeof(SPFieldLookupValue)
                })
                .Column(new ColumnDefinition
                {
                    DisplayName = "Количество",
                    InternalName = "Number",
                    PropertyType = typeof(int?),
                })
                .Column(new ColumnDefinition
                {
                    DisplayName = "Артикул",
                    InternalName = "Nomenclature",
                    PropertyType = typeof(SPFieldLookupValue),
                    IsReadOnly = true
                });



            // Status is typed as StationeryStatusType, while in SharePoint it is a choice field
            // whose text values are set in step 1→2. Created and Author are built-in list fields,
            // so no upgrade step adds them.
            dataModel.Module(MODULE_NAME_STATIONERY)
            // Заказы
                .List(new ListDefinition { InternalName = ORDERS_LIST_NAME, Title = "Заказы" })
                .Column(new ColumnDefinition
                {                    
                    DisplayName = "Создано",
                    InternalName = "Created",
                    PropertyType = typeof(DateTime),
                })
                .Column(new ColumnDefinition
                {
                    DisplayName = "Статус",
                    InternalName = "Status",
                    PropertyType = typeof(StationeryStatusType)
                })
                .Column(new ColumnDefinition
                {
                    DisplayName = "Кем создано",
                    InternalName = "Author",
                    PropertyType = typeof(SPFieldUserValue)
                });

            // Only Description is described for the catalog. Title, Section, _Photo and
            // Nomenclature are still created on the list in step 1→2.
            dataModel.Module(MODULE_NAME_STATIONERY)
            // Каталог
                .List(new ListDefinition { Title = "Каталог", InternalName = CATALOG_LIST_NAME })
                .Column(new ColumnDefinition { InternalName = "Description", DisplayName = "Описание" })
                 ;

            // Must run after the list definitions above, because it appends the versioned upgrade
            // steps to the same model.
            ConfigureUpgrade(dataModel);
        }

        /// <summary>
        /// Virtual so that a derived configurator can replace or extend the upgrade chain. The
        /// Module(...).Upgrade(from, to) pairs form a continuous chain, 0→1 through 12→13. A new
        /// step should start at 13 so the chain stays unbroken.
        /// </summary>
        public virtual void ConfigureUpgrade(DataModel dataModel)
        {
            // Creates the five base lists and uploads the order form template. The template
            // library must be created before AddFileToDocumentLibrary, because that action finds
            // the library by TEMPLATE_LIST_NAME. The Orders list uses ReadItemsThatUserCreated, so
            // users only read their own orders.
            dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(0, 1)
                    .Do(new CreateList
                    {
                        InternalName = CATALOG_LIST_NAME,
                        Title = "Каталог",
                        ListTemplateType = SPListTemplateType.GenericList,
                        IsOnQuickLaunch = true,
                        EnableFolderCreation = false
                    })
                    .Do(new CreateList
                    {
                        InternalName = SECTION_LIST_NAME,
                        Title = "Категории",
                        ListTemplateType = SPListTemplateType.GenericList,
                        DisableGridEditing = false,
                        EnableFolderCreation = false,
                        IsOnQuickLaunch = true
                    })
                    .Do(new CreateList
                    {
                        InternalName = ORDERS_LIST_NAME,
                        Title = "Заказы",
                        ListTemplateType = SPListTemplateType.GenericList,
                        IsOnQuickLaunch = true,
                        EnableFolderCreation = false,
                        ReadSecurity = DALTEDOR.SharePoint.Interoperation.Service.ListReadSecurity.ReadItemsThatUserCreated
                    })
                    .Do(new CreateList
                    {
                        InternalName = ORDERS_ELEMENTS_LIST_NAME,
                        Title = "Элементы заказов",
                        ListTemplateType = SPListTemplateType.GenericList,
                        EnableFolderCreation = false
                    })
                    .Do(new CreateList
                    {
                        InternalName = TEMPLATE_LIST_NAME,
                        Title = "Библиотека шаблонов канцтоваров",
                        ListTemplateType = SPListTemplateType.DocumentLibrary,
                        EnableFolderCreation = false
                    })
                    .Do(new AddFileToDocumentLibrary
                    {
                        FileFullPath = Path.Combine(templatesFolder, "Order.xls"),
                        FileName = "Order.xls",
                        LibInternalName = TEMPLATE_LIST_NAME
                    });


            // Adds the relational columns. The order of actions is significant: the CatalogElement
            // lookup must exist before the two dependent lookups that reference it through
            // ParentLookupFieldInternalName. The catalog's Price and Nomenclature columns must
            // also exist first, because LookupFieldInParentList names them by display name ("Цена
            // за единицу", "Артикул"), not by internal name.
            dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(1, 2)
                    .Do(new AddUrlColumnToList
                           {
                               InternalName = "CatalogLink",
                               DisplayName = "Название",
                               ListInternalName = DALTEDOR.OrderStationery.SharePointDataModel.StationeryDataModelConfigurator.SECTION_LIST_NAME,
                               SPUrlFieldFormatType = SPUrlFieldFormatType.Hyperlink,
                               ShowInNewForm = false,
                               ShowInDisplayForm = false,
                               ShowInEditForm = false
                           })
                    .Do(new AddLookupColumnToList
                           {
                               DisplayName = "Категория",
                               InternalName = "Section",
                               ListInternalName = CATALOG_LIST_NAME,
                               LookupListFieldName = "Title",
                               LookupListInternalName = DALTEDOR.OrderStationery.SharePointDataModel.StationeryDataModelConfigurator.SECTION_LIST_NAME,
                               RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.Cascade,
                               Required = true
                           })                    
                    .Do(new AddUrlColumnToList
                           {
                               ListInternalName = CATALOG_LIST_NAME,
                               InternalName = "_Photo",
                               DisplayName = "Изображение",
                               SPUrlFieldFormatType = SPUrlFieldFormatType.Image
                           })
                    .Do(new AddTextColumnToList
                           {
                               ListInternalName = CATALOG_LIST_NAME,
                               InternalName = "Nomenclature",
                               DisplayName = "Артикул",
                               EnforseUniqueValue = true
                           })
                    .Do(new AddCurrencyColumnToList
                           {
                               ListInternalName = CATALOG_LIST_NAME,
                               DisplayName = "Цена за единицу",
                               InternalName = "Price",
                               Required = true
                           })                    
                    .Do(new AddNoteColumnToList
                           {
                               ListInternalName = CATALOG_LIST_NAME,
                               DisplayName = "Описание",
                               InternalName = "Description",
                               RichText = false
                           })
                    .Do(new AddLookupColumnToList
                           {
                               DisplayName = "Заказ",
                               InternalName = "StationeryOrder",
                               ListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                               LookupListFieldName = "ID",
                               LookupListInternalName = ORDERS_LIST_NAME,
                               RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.Cascade,
                               Required = true
                           })
                    .Do(new AddLookupColumnToList
                           {
                               DisplayName = "Наименование",
                               InternalName = "CatalogElement",
                               ListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                               LookupListFieldName = "Title",
                               LookupListInternalName = CATALOG_LIST_NAME,
                               RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.Cascade,
                               Required = true
                           })
                    .Do(new AddNumberColumnToList
                            {
                                DisplayName = "Количество",
                                InternalName = "Number",
                                ListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                                CountDecimalPlaces = SPNumberFormatTypes.NoDecimal
                            })                                                                
                    .Do(new AddDependedLookupFieldToList
                            {
                                ListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                                DisplayName = "Цена",
                                LookupFieldInParentList = "Цена за единицу",
                                ParentLookupFieldInternalName = "CatalogElement",
                                InternalName = "Price",
                                isDisplayInDefaultView = true
                            })
                    .Do(new AddDependedLookupFieldToList
                            {
                                ListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                                DisplayName = "Артикул",
                                LookupFieldInParentList = "Артикул",
                                ParentLookupFieldInternalName = "CatalogElement",
                                InternalName = "Nomenclature",
                                isDisplayInDefaultView = true
                            })
                     .Do(new AddChoiceColumnToList
                            {
                                ListInternalName = ORDERS_LIST_NAME,
                                DisplayName = "Статус",
                                InternalName = "Status",
                                ChoiceList = new string[] { "Новый", "Отменен", "Принят", "Отклонен", "Выполнен" },
                                DefaultValue = "Новый",
                                ShowInNewForm = false
                            })
                    .Do(new SetFieldRequired
                            {
                                ListInternalName = ORDERS_LIST_NAME,
                                InternalName = "Title",
                                IsReqired = false
                            })
                    .Do(new SetFieldRequired
                            {
                                ListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                                InternalName = "Title",
                                IsReqired = false
                            });




            // Adds views and web part bindings. The BySections view query contains the token
            // {sectionId}. AddParameterBindingXsltListViewWebParts binds that token to the
            // sectionId query-string parameter on BySections.aspx. For example,
            // BySections.aspx?sectionId=3 lists catalog items whose Section lookup is 3. The
            // ForOrders view's display name is the ListViewTitle used by
            // AddRelatedListToDisplayView in step 4→5.
            dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(2, 3)
                .Do(new AddViewToList
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           ViewInternalName = "BySections",
                           DisplayName = "Каталог товаров",
                           FieldsInternalNames = new string[] {"Title", "_Photo", "Nomenclature", "Price", "Description"},
                           ViewQuery = FilterBySectionQuery()
                       })
                .Do(new AddViewToList
                       {
                           ListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                           ViewInternalName = "ForOrders",
                           DisplayName = "Для списка заказов",
                           FieldsInternalNames = new string[] { "StationeryOrder", "CatalogElement", "Number", "Price"}
                       })
                .Do(new AddViewToList
                       {
                           ListInternalName = ORDERS_LIST_NAME,
                           ViewInternalName = "Approved",
                           DisplayName = "Принятые",
                           FieldsInternalNames = new string[]{"ID", "Author", "Created"},
                           ViewQuery = CreateChoiceTextFilterQuery("Status", "Принят")
                       })
                .Do(new AddParameterBindingXsltListViewWebParts
                       {
                           PageRelativeUrl = "/Lists/Catalog/BySections.aspx",
                           ParameterBindingName = "sectionId",
                           ParameterBindingQueryStringParameterName = "sectionId",
                           XsltListViewWebPartTitle = "Каталог"
                       })                         
                .Do(new SetDefaultViewColumnInOrder
                       {
                           ListInternalName = SECTION_LIST_NAME,
                           InternalNames = new string[] { "CatalogLink"}
                       })
                .Do(new SetDefaultViewColumnInOrder
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           InternalNames = new string[] { "Title", "_Photo", "Nomenclature", "Price", "Description" }
                       })
                .Do(new SetDefaultViewColumnInOrder
                       {
                           ListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                           InternalNames = new string[] { "StationeryOrder", "CatalogElement", "Number", "Price"}
                       })
                .Do(new SetDefaultViewColumnInOrder
                       {
                           ListInternalName = ORDERS_LIST_NAME,
                           InternalNames = new string[] { "ID", "Author", "Created", "Status" }
                       })
                .Do(new HideFieldFromForms
                       {
                           ListInternalName = ORDERS_LIST_NAME,
                           FieldInternalName = "Title"
                       })
                .Do(new SetViewGroupField()
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           GroupFieldInternalNames = new DALTEDOR.Caml.FieldReference[] { new DALTEDOR.Caml.FieldReference("Section") },
                           ViewTitle = "Все элементы"
                       });



            // Attaches client-side rendering, styles, jQuery and dialog scripts to every catalog
            // view. It also adds a content editor web part whose script hides the standard list
            // ribbon for the "Ribbon.CatalogListTab" tab. The ForEditing view created here is the
            // page ForEditing.aspx that step 12→13 styles.
            dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(3, 4)
                .Do(new AddJavaScriptToAllListViews
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           ScriptPath = "/_layouts/15/DALTEDOR.OrderStationery/js/Stationery.CatalogCSR.js"
                       })
                .Do(new AddCSSToAllListViews
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           CSSPath = "/_layouts/15/DALTEDOR.OrderStationery/css/Stationery.Catalog.css"
                       })
                .Do(new AddJavaScriptToAllListViews
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           ScriptPath = "/_layouts/15/jQuery/jquery-1.4.2.min.js"
                       })
                .Do(new AddJavaScriptToAllListViews
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           ScriptPath = DALTEDOR.Core.Constants.JavascriptFiles.DialogScripting.GetDescription()
                       })
                .Do(new AddContentEditorWebPartToAllListViews
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           Content = RibbonService.GetHideStandardListRibbonScript("Каталог", "Ribbon.CatalogListTab")
                       })
                .Do(new AddViewToList
                       {
                           ListInternalName = CATALOG_LIST_NAME,
                           ViewInternalName = "ForEditing",
                           DisplayName = "Редактирование",
                           FieldsInternalNames = new string[] { "Title", "_Photo", "Nomenclature", "Price" }
                       });


            // Places the order web part from the gallery into zone "Main" at index 1 on both the
            // catalog default view and BySections.aspx, so users can build an order from either
            // page. It also shows the matching order lines on the order display form by joining
            // OrdersElements.StationeryOrder to Orders.ID.
            dataModel.Module(MODULE_NAME_STATIONERY)
               .Upgrade(4, 5)
               .Do(new AddCustomWebPartToDefaultView
                    {
                        ListInternalName = CATALOG_LIST_NAME,
                        ZoneName = "Main",
                        IndexInZone = 1,
                        WebPartFileNameInGallery = "DALTEDOR.OrderStationery_StationeryWP",
                        WebPartTitle = "Ваш заказ",
                        ChromeType = PartChromeType.TitleOnly
                    })
               .Do(new AddCustomWebPartToPage
                    {
                        PageUrl = "/Lists/Catalog/BySections.aspx",
                        ZoneName = "Main",
                        IndexInZone = 1,
                        WebPartFileNameInGallery = "DALTEDOR.OrderStationery_StationeryWP",
                        WebPartTitle = "Ваш заказ",
                        ChromeType = PartChromeType.TitleOnly
                    })
                .Do(new AddRelatedListToDisplayView
                    {
                        ChildListInternalName = ORDERS_ELEMENTS_LIST_NAME,
                        ParentListInternalName = ORDERS_LIST_NAME,
                        ChildFieldInternalName = "StationeryOrder",
                        ParentFieldInternalName = "ID",
                        ListViewTitle = "Для списка заказов"
                    });
                

            // Removes the toolbar from the web part titled "Элементы заказов" on the order display
            // form.
            dataModel.Module(MODULE_NAME_STATIONERY)
               .Upgrade(5, 6)
               .Do(new SetXsltListViewWebPartToolbarType
                       {
                           PageRelativeUrl = "/Lists/Orders/DispForm.aspx",
                           ToolbarType = "None",
                           WebPartTitle = "Элементы заказов"
                       });


            // Built once and shared by steps 6→7 and 7→8, so both steps register the same button
            // definition object.
            ButtonDefinition button = CreateRibbonButton();

            // Prepares the Orders list views for the order form button: it adds the view script,
            // jQuery, the dialog scripts and the ribbon-hiding content editor for
            // "Ribbon.OrdersListTab". It then places the button in the "Ribbon.ListItem.Manage"
            // group at sequence 20, registered under the given feature GUID.
            dataModel.Module(MODULE_NAME_STATIONERY)
               .Upgrade(6, 7)
               .Do(new AddJavaScriptToAllListViews
                    {
                        ListInternalName = ORDERS_LIST_NAME,
                        ScriptPath = "/_layouts/15/DALTEDOR.OrderStationery/js/Stationery.Orders.View.js"
                    })
               .Do(new AddJavaScriptToAllListViews
                    {
                        ListInternalName = ORDERS_LIST_NAME,
                        ScriptPath = DALTEDOR.Core.Constants.JavascriptFiles.JQuery.GetDescription()
                    })
               .Do(new AddJavaScriptToAllListViews
                    {
                        ListInternalName = ORDERS_LIST_NAME,
                        ScriptPath = DALTEDOR.Core.Constants.JavascriptFiles.DialogScripting.GetDescription()
                    })               
               .Do(new AddContentEditorWebPartToAllListViews
                    {
                        ListInternalName = ORDERS_LIST_NAME,
                        Content = RibbonService.GetHideStandardListRibbonScript("Заказы", "Ribbon.OrdersListTab")
                    })
               .Do(new AddControlToRibbon
                   {                        
                        ListInternalName = ORDERS_LIST_NAME,
                        Control = button,
                        ControlGroupId = "Ribbon.ListItem.Manage",
                        ControlSequence = 20,
                        featureGuid = new Guid("1A6CD3B7-A5D6-4EC7-A50B-AA25867D30BA")
                   });

            // Clears the ribbon customizations on the Orders display form first, then adds the
            // same button again with identical group, sequence and feature GUID. Reversing these
            // two actions would put the new button among the customizations being cleared.
            dataModel.Module(MODULE_NAME_STATIONERY)
               .Upgrade(7, 8)
               .Do(new CancelListRibbonCustomizations
                    { 
                        ListForm= FluentRibbon.ListForms.DispForm,                        
                        ListInternalName = ORDERS_LIST_NAME
                    })
               .Do(new AddControlToRibbon
                   {                        
                        ListInternalName = ORDERS_LIST_NAME,
                        Control = button,
                        ControlGroupId = "Ribbon.ListItem.Manage",
                        ControlSequence = 20,
                        featureGuid = new Guid("1A6CD3B7-A5D6-4EC7-A50B-AA25867D30BA")
                   });

              // Removes the catalog Price column that step 1→2 added. Because steps run in order,
              // steps 2→3 to 7→8 still see the column when they reference "Price".
              dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(8, 9)
                .Do(new RemoveListColumn
                {
                    ListInternalName = CATALOG_LIST_NAME,                    
                    InternalName = "Price"                    
                });

            // Creates the product image picture library, kept off the quick launch. Its internal
            // name is written literally here rather than held in a constant like the other lists.
            dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(9, 10)
                .Do(new CreateList
                {                    
                    InternalName = "StationeryPhotos",
                    Title = "Изображения товаров",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.PictureLibrary
                })
            ;
	
	        // Gives the Sections list the same treatment as Catalog and Orders: jQuery, dialog
	        // scripts and a content editor that hides the standard ribbon for
	        // "Ribbon.SectionsListTab".
	        dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(10, 11)
				.Do(new AddJavaScriptToAllListViews
                    {
                        ListInternalName = SECTION_LIST_NAME,
                        ScriptPath = DALTEDOR.Core.Constants.JavascriptFiles.JQuery.GetDescription()
                    })
               .Do(new AddJavaScriptToAllListViews
                    {
                        ListInternalName = SECTION_LIST_NAME,
                        ScriptPath = DALTEDOR.Core.Constants.JavascriptFiles.DialogScripting.GetDescription()
                    })               
               .Do(new AddContentEditorWebPartToAllListViews
                    {
						ListInternalName = SECTION_LIST_NAME,
                        Content = RibbonService.GetHideStandardListRibbonScript("Категории", "Ribbon.SectionsListTab")
                    });

            // Links the form stylesheet into the catalog display form only. UseWebRelativeURL
            // makes the path resolve against the current web.
            dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(11, 12)
                .Do(new AddCssLinkToForm
                {
                    ListInternalName = CATALOG_LIST_NAME,
                    SrcPath = "/_layouts/15/DALTEDOR.OrderStationery/css/Stationary.Form.css",
                    PageType = PAGETYPE.PAGE_DISPLAYFORM,
                    UseWebRelativeURL = true
                })              
            ;

            // Applies the same stylesheet to ForEditing.aspx, the page of the view created in step
            // 3→4, so that step must already have run.
            dataModel.Module(MODULE_NAME_STATIONERY)
                .Upgrade(12, 13)
                .Do(new AddCSSToPage
                {
                    PageUrl = "/Lists/Catalog/ForEditing.aspx",
                    CSSPath = "/_layouts/15/DALTEDOR.OrderStationery/css/Stationary.Form.css"
                })
            ;
        }

        /// <summary>
        /// Builds the "Бланк заказа" ribbon button. Clicking it calls the page function
        /// generateReport(), and its enabled state is decided by checkOrderEnable(). Neither
        /// function is defined here, so one of the scripts attached to the list views must supply
        /// them.
        /// </summary>
        private ButtonDefinition CreateRibbonButton()
        {
            // Starts from a library-generated button and overrides only the presentation and
            // command properties. Its identifier comes from ControlLibrary.CreateRandomButton.
            ButtonDefinition randomButton = ControlLibrary.CreateRandomButton();
            // The template alias chooses which layout slot of the ribbon group the button takes.
            randomButton.TemplateAlias = "o2";
            randomButton.Title = "Бланк заказа";
            randomButton.Image = new ImageDefinition();
            // The same image file serves both the 16 px and 32 px sizes.
            randomButton.Image.Url16 = "~layouts/images/DALTEDOR.OrderStationery/accessories.png";
            randomButton.Image.Url32 = "~layouts/images/DALTEDOR.OrderStationery/accessories.png";
            randomButton.CommandJavaScript = "generateReport();";
            // The typeof check keeps the enable script from throwing when checkOrderEnable is not
            // loaded on the page; it logs to the console instead.
            randomButton.CommandEnableJavaScript = "if (typeof(checkOrderEnable) == 'function') {checkOrderEnable();} else { console.log('checkOrderEnable() is undefined');}";
            randomButton.ToolTip = new ToolTipDefinition();
            randomButton.ToolTip.Description = "Выгрузить xls файл с заказами";
            randomButton.ToolTip.Title = "Бланк заказа";
            return randomButton;
        }
        /// <summary>
        /// Builds the BySections view filter: Section equals the {sectionId} placeholder, compared
        /// as a lookup. A lookup comparison matches on the referenced item's ID rather than its
        /// title text.
        /// </summary>
        private Query FilterBySectionQuery()
        {
            Query query = new Query();            
            // The braces around sectionId must match the ParameterBindingName "sectionId" set in
            // step 2→3, or the placeholder is never replaced.
            query.Where = new DALTEDOR.Caml.Filter(DALTEDOR.Caml.FilterType.Eq, "Section", "{sectionId}", FilterValueType.Lookup);
            return query;
        }
        /// <summary>
        /// Builds a single-condition equality filter on a choice field, comparing the stored choice
        /// text. Step 2→3 calls it with ("Status", "Принят"), so the Approved view shows only
        /// accepted orders.
        /// </summary>
        private Query CreateChoiceTextFilterQuery(string fieldInternalName, string fieldValue)
        {
            Query query = new Query();
            // Compared as ChoiceText, so fieldValue must match the choice string exactly as
            // defined in the field's ChoiceList.
            query.Where = new DALTEDOR.Caml.Filter(DALTEDOR.Caml.FilterType.Eq, fieldInternalName, fieldValue, FilterValueType.ChoiceText);            
            return query;
        }
    }
}
