/*
 * Defines the SharePoint data model for two booking modules: meeting rooms and cars. Configure
 * first registers each module's upgrade steps and then declares the list and column shapes that
 * code reads through the DataModel. The upgrade steps create a catalogue list and a calendar-based
 * booking list for each module. They then adjust fields and add a required lookup from each
 * booking to its catalogue. They also retitle views, attach ribbon tabs, scripts and content
 * editor web parts, and bind server event receivers. The ribbon section builds the car tabs from a
 * shared button factory.
 */
using Microsoft.SharePoint;
using DALTEDOR.Core;
using DALTEDOR.Core.Constants;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using System;
using System.Collections.Generic;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Registers every upgrade and definition for the "Reservations" and "ReservationsAuto" modules
    /// on a DataModel; holds no state of its own, so one instance can configure any number of
    /// models.
    /// </summary>
    public class ReservationsDataModelConfigurator
    {
        /// <summary>
        /// Module names group the upgrades and definitions below. Every call for the meeting-room
        /// lists uses this one, and every call for the car lists uses the next.
        /// </summary>
        public const string MODULE_NAME_RESERVATIONS_NEGOTIATIONS = "Reservations";
        public const string MODULE_NAME_RESERVATIONS_CARS = "ReservationsAuto";

        /// <summary>
        /// Internal name of the meeting-room booking calendar. The lookup column that points at the
        /// room catalogue also reuses it as its own internal name.
        /// </summary>
        public const string LIST_NAME_NEGOTIATION = "Negotiation";
        public const string LIST_TITLE_NEGOTIATION = "Бронирование переговорных";

        /// <summary>
        /// Internal name of the meeting-room catalogue. The booking list's lookup column reads its
        /// "Title" field.
        /// </summary>
        public const string LIST_NAME_NEGOTIATIONS_LIST = "ListNegotiations";
        public const string LIST_TITLE_NEGOTIATION_LIST = "Переговорные";

        /// <summary>
        /// Internal name of the car catalogue. The car booking list's "Car" lookup targets it, and
        /// the car ribbon tab is attached to it.
        /// </summary>
        public const string LIST_NAME_MACHINES_LIST = "MachinesList";
        public const string LIST_TITLE_MACHINES_LIST = "Справочник автомобилей";

        /// <summary>
        /// Internal name of the car booking calendar. Its "Calendar" view page is
        /// VIEW_URL_RESERVING_MACHINES.
        /// </summary>
        public const string LIST_NAME_AUTOTRANSPORT = "Machines";
        public const string LIST_TITLE_AUTOTRANSPORT = "Бронирование автотранспорта";

        /// <summary>
        /// New title for the car catalogue's default view. Renaming a view does not change its
        /// page, so the matching URL below still ends in AllItems.aspx.
        /// </summary>
        public const string VIEW_TITLE_ALL_MACHINES = "Все автомобили";
        /// <summary>
        /// The JSLink upgrade and the hide-ribbon web part both target this site-relative page. It
        /// must stay the address of the catalogue's default view.
        /// </summary>
        public const string VIEW_ALL_MACHINES_URL = "/Lists/MachinesList/AllItems.aspx";

        /// <summary>
        /// Replaces the "Все элементы" title of the meeting-room catalogue's default view. The page
        /// address stays AllItems.aspx.
        /// </summary>
        public const string VIEW_TITLE_ALL_NEGOTIATIONS = "Все переговорные";
        public const string VIEW_ALL_NEGOTIATIONS_URL = "/Lists/ListNegotiations/AllItems.aspx";

        /// <summary>
        /// Page of the car booking list's calendar view. The hide-ribbon content editor web part
        /// for car bookings is placed here.
        /// </summary>
        public const string VIEW_URL_RESERVING_MACHINES = "/Lists/Machines/calendar.aspx";

        /// <summary>
        /// Strong name of the assembly that holds both event receiver classes. SharePoint loads the
        /// receivers by this exact name, so it must match the deployed assembly.
        /// </summary>
        public const string ASSEMBLY_FULL_NAME = "DALTEDOR.Typical.BL, Version=1.0.0.0, Culture=neutral, PublicKeyToken=af547a46eb7099b5";
        /// <summary>
        /// Receiver class bound to ItemAdded and ItemUpdated on the meeting-room booking list.
        /// </summary>
        public const string NEGOTIATIONS_ER_CLASS_FULL_NAME = "DALTEDOR.Typical.BL.Reserving.NegotiationEventReceiver";
        /// <summary>
        /// Receiver class bound to the added, updated, adding and updating events of the car
        /// booking list.
        /// </summary>
        public const string CARS_ER_CLASS_FULL_NAME = "DALTEDOR.Typical.BL.Reserving.CarEventReceiver";

        /// <summary>
        /// Entry point. It calls the two steps in a fixed order: upgrades first, then definitions.
        /// Calling it twice on one model would register everything again.
        /// </summary>
        public void Configure (DataModel dataModel)
        {
            // Meeting-room upgrades are registered before car upgrades. Within each module, they
            // are registered in the order they are written.
            ConfigureUpgrades(dataModel);
            ConfigureDefinitions(dataModel);
        }

        #region Configure upgrades

        /// <summary>
        /// Registers both modules' upgrade chains. The two modules do not reference each other's
        /// lists, so their relative order only changes registration order.
        /// </summary>
        private void ConfigureUpgrades(DataModel dataModel)
        {
            ConfigureNegotiations(dataModel);
            ConfigureMachines(dataModel);
        }

        /// <summary>
        /// Declares the column shapes the model exposes for the four lists, without touching the
        /// site. The two-string Column overload takes the display name first and the internal name
        /// second. For example, ("Название переговорной", "Title") matches the RenameListColumn
        /// step that gives "Title" that display name. Typed definitions give the .NET value type
        /// for each field.
        /// </summary>
        private void ConfigureDefinitions(DataModel dataModel)
        {
            // Meeting-room catalogue: the renamed built-in Title plus the Description note column
            // added by the "Создание полей списков переговорных" upgrade.
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).List(LIST_TITLE_NEGOTIATION_LIST, LIST_NAME_NEGOTIATIONS_LIST)
                                                                                 .Column("Название переговорной", "Title")
                                                                                 .Column("Описание", "Description");

            // Meeting-room bookings: EventDate and EndDate are the calendar template's own start
            // and end fields, read as DateTime. The last column is the lookup added by the
            // upgrade. Its internal name equals LIST_NAME_NEGOTIATION, and its value is read as
            // SPFieldLookupValue (item id plus title). Location is declared here even though the
            // upgrade hides it from forms.
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).List(LIST_TITLE_NEGOTIATION, LIST_NAME_NEGOTIATION)
                                                                               .Column(new ColumnDefinition
                                                                               {
                                                                                   InternalName = "EventDate",
                                                                                   DisplayName = "Время начала",
                                                                                   PropertyType = typeof(DateTime)
                                                                               })
                                                                               .Column(new ColumnDefinition
                                                                               {
                                                                                   InternalName = "EndDate",
                                                                                   DisplayName = "Время окончания",
                                                                                   PropertyType = typeof(DateTime)
                                                                               })
                                                                               .Column("Расположение", "Location")
                                                                               .Column(new ColumnDefinition
                                                                               {
                                                                                   InternalName = LIST_NAME_NEGOTIATION,
                                                                                   DisplayName = "Переговорная",
                                                                                   PropertyType = typeof(SPFieldLookupValue)
                                                                               });

            // Car catalogue: Title, the Description note column, and the Photo URL column. Photo
            // is read as SPFieldUrlValue, which carries a URL and a description.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).List(LIST_TITLE_MACHINES_LIST, LIST_NAME_MACHINES_LIST)
                                                                        .Column("Название автомобиля", "Title")
                                                                        .Column("Описание", "Description")
                                                                        .Column(new ColumnDefinition
                                                                        {
                                                                            InternalName = "Photo",
                                                                            DisplayName = "Фотография автомобиля",
                                                                            PropertyType = typeof(SPFieldUrlValue)
                                                                        });

            // Car bookings mirror the meeting-room bookings. The only difference is that the
            // lookup's internal name is "Car" rather than the list name.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).List(LIST_TITLE_AUTOTRANSPORT, LIST_NAME_AUTOTRANSPORT)
                                                                        .Column(new ColumnDefinition
                                                                        {
                                                                            InternalName = "EventDate",
                                                                            DisplayName = "Время начала",
                                                                            PropertyType = typeof(DateTime)
                                                                        })
                                                                        .Column(new ColumnDefinition
                                                                        {
                                                                            InternalName = "EndDate",
                                                                            DisplayName = "Время окончания",
                                                                            PropertyType = typeof(DateTime)
                                                                        })
                                                                        .Column("Расположение", "Location")
                                                                        .Column(new ColumnDefinition
                                                                        {
                                                                            InternalName = "Car",
                                                                            DisplayName = "Автомобиль",
                                                                            PropertyType = typeof(SPFieldLookupValue)
                                                                        });
        }

        /// <summary>
        /// Registers, in this order, the upgrade steps for the meeting-room module. Lists are
        /// created first. Fields are added or renamed next, then the booking list's fields are
        /// adjusted and its lookup is added. After that come view titles and JSLink, event
        /// receivers, and finally scripts and web parts. Each later step names lists created by the
        /// first upgrade.
        /// </summary>
        private void ConfigureNegotiations (DataModel dataModel)
        {
            // The catalogue is a generic list and the bookings are an Events (calendar) list. The
            // calendar template supplies the EventDate, EndDate, Location, Category and
            // Description fields that later steps hide or use. Both lists appear on the quick
            // launch.
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).Upgrade("Создание списков переговорных").Do(new CreateList
            {
                InternalName = LIST_NAME_NEGOTIATIONS_LIST,
                Title = LIST_TITLE_NEGOTIATION_LIST,
                Description = "Перечень переговорных",
                ListTemplateType = SPListTemplateType.GenericList,
                IsOnQuickLaunch = true
            }).Do(new CreateList
            {
                InternalName = LIST_NAME_NEGOTIATION,
                Title = LIST_TITLE_NEGOTIATION,
                Description = LIST_TITLE_NEGOTIATION,
                IsOnQuickLaunch = true,
                ListTemplateType = SPListTemplateType.Events
            });

            // Adds a plain-text, six-line, optional Description to the catalogue and renames its
            // Title. The rename keeps the internal name "Title", so the lookup below can still
            // target it.
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).Upgrade("Создание полей списков переговорных")
                                            .Do(new AddNoteColumnToList
                                            {
                                                ListInternalName = LIST_NAME_NEGOTIATIONS_LIST,
                                                InternalName = "Description",
                                                DisplayName = "Описание",
                                                RichText = false,
                                                NumberOfLines = 6,
                                                Required = false,
                                                ShowInDisplayForm = true,
                                                ShowInEditForm = true,
                                                ShowInNewForm = true
                                            })
                                            .Do(new RenameListColumn
                                             {
                                                 ListInternalName = LIST_NAME_NEGOTIATIONS_LIST,
                                                 InternalName = "Title",
                                                 NewDisplayName = "Название переговорной"
                                             });

            // Hides three calendar fields from the booking list's forms, retitles its Title as the
            // meeting subject, and adds the room lookup. The lookup is required and single-valued.
            // SPRelationshipDeleteBehavior.None means deleting a room neither cascades to its
            // bookings nor is blocked by them.
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).Upgrade("Настройка полей списка бронирования переговорных")
                                                .Do(new HideListColumn
                                                {
                                                    ListInternalName = LIST_NAME_NEGOTIATION,
                                                    FieldInternalName = "Category"
                                                })
                                                .Do(new HideListColumn
                                                {
                                                    ListInternalName = LIST_NAME_NEGOTIATION,
                                                    FieldInternalName = "Description"
                                                })
                                                .Do(new HideListColumn
                                                {
                                                    ListInternalName = LIST_NAME_NEGOTIATION,
                                                    FieldInternalName = "Location"
                                                })
                                                .Do(new RenameListColumn
                                                {
                                                    ListInternalName = LIST_NAME_NEGOTIATION,
                                                    InternalName = "Title",
                                                    NewDisplayName = "Тема"
                                                })
                                                .Do(new AddLookupColumnToList
                                                {
                                                    ListInternalName = LIST_NAME_NEGOTIATION,
                                                    InternalName = LIST_NAME_NEGOTIATION,
                                                    DisplayName = "Переговорная",
                                                    LookupListInternalName = LIST_NAME_NEGOTIATIONS_LIST,
                                                    LookupListFieldName = "Title",
                                                    ShowInNewForm = true,
                                                    ShowInDisplayForm = true,
                                                    ShowInEditForm = true,
                                                    RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None,
                                                    Required = true,
                                                    IsMultipleValue = false
                                                });

            // Retitles the catalogue's default view and sets JSLink on its list web part. The pipe
            // separates several scripts, which JSLink loads in the listed order: jQuery, then the
            // shared script library, then the page script. WebPartTitle is the list title, which
            // is what locates the web part on that page.
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).Upgrade("Настройка представлений списка переговорных")
                                                .Do(new SetViewTitle
                                                {
                                                    ListInternalName = LIST_NAME_NEGOTIATIONS_LIST,
                                                    ViewTitle = "Все элементы",
                                                    NewTitle = VIEW_TITLE_ALL_NEGOTIATIONS
                                                })
                                                .Do(new SetXsltListWebPartJSLink
                                                {
                                                    WebPartTitle = LIST_TITLE_NEGOTIATION_LIST,
                                                    PageRelativeUrl = VIEW_ALL_NEGOTIATIONS_URL,
                                                    JSLinkURL = "/_layouts/15/jQuery/jquery-1.9.1.min.js|/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js|/_layouts/15/DALTEDOR.Typical/js/negotiations.js"

                                                });

            // Binds the receiver class to the after-events of the booking list. These run once an
            // item has been saved, so they cannot stop the save.
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).Upgrade("Добавление приемников событий списка бронирования переговорных")
                                                .Do(new AddEventReceiverToList
                                                {
                                                    InternalName = LIST_NAME_NEGOTIATION,
                                                    EventReceiverType = SPEventReceiverType.ItemAdded,
                                                    AssemblyFullName = ASSEMBLY_FULL_NAME,
                                                    ClassFullName = NEGOTIATIONS_ER_CLASS_FULL_NAME
                                                })
                                                .Do(new AddEventReceiverToList
                                                {
                                                    InternalName = LIST_NAME_NEGOTIATION,
                                                    EventReceiverType = SPEventReceiverType.ItemUpdated,
                                                    AssemblyFullName = ASSEMBLY_FULL_NAME,
                                                    ClassFullName = NEGOTIATIONS_ER_CLASS_FULL_NAME
                                                });

            // Places a content editor web part carrying the hide-ribbon script on the catalogue's
            // AllItems page. It passes the catalogue's title together with the ribbon tab id
            // "Ribbon.NegotiationsListTab".
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).Upgrade("").Do(new AddContentEditorWebPartToPage
            {
                PageUrl = VIEW_ALL_NEGOTIATIONS_URL,
                Content = GetHideStandardListRibbonScript(LIST_TITLE_NEGOTIATION_LIST, "Ribbon.NegotiationsListTab")
            });

            // Unlike the single-page step above, these steps apply to every view of the booking
            // list. Two scripts are added, with paths taken from JavascriptFiles members, and then
            // the hide-ribbon web part with the booking list's title.
            dataModel.Module(MODULE_NAME_RESERVATIONS_NEGOTIATIONS).Upgrade("").Do(new AddJavaScriptToAllListViews
            {
                ListInternalName = LIST_NAME_NEGOTIATION,
                ScriptPath = JavascriptFiles.Negotiations.GetDescription()
            }).Do(new AddJavaScriptToAllListViews
            {
                ListInternalName = LIST_NAME_NEGOTIATION,
                ScriptPath = JavascriptFiles.Toolbar.GetDescription()

            }).Do(new AddContentEditorWebPartToAllListViews
            {
                ListInternalName = LIST_NAME_NEGOTIATION,
                Content = GetHideStandardListRibbonScript(LIST_TITLE_NEGOTIATION, "Ribbon.NegotiationsListTab")
            });
        }

       /// <summary>
       /// Registers the car module's upgrade steps, following the same pattern as the meeting
       /// rooms. It adds a Photo column, paging and column order for the catalogue's view, and
       /// ribbon tabs on both lists. It also adds calendar-view scripts and before-event receivers
       /// in a separate later upgrade.
       /// </summary>
       private void ConfigureMachines (DataModel dataModel)
        {
            // Creates the car catalogue as a generic list and the bookings as an Events list, both
            // shown on the quick launch.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("Создание списков бронирования автотранспорта").Do(new CreateList
            {
                InternalName = LIST_NAME_MACHINES_LIST,
                Title = LIST_TITLE_MACHINES_LIST,
                Description = "Перечень переговорных",
                ListTemplateType = SPListTemplateType.GenericList,
                IsOnQuickLaunch = true
            }).Do(new CreateList
            {
                InternalName = LIST_NAME_AUTOTRANSPORT,
                Title = LIST_TITLE_AUTOTRANSPORT,
                Description = LIST_TITLE_AUTOTRANSPORT,
                IsOnQuickLaunch = true,
                ListTemplateType = SPListTemplateType.Events
            });


            // Adds the Description note, renames Title, and adds Photo as a URL field in image
            // format. The image format makes the URL render as a picture rather than a link. The
            // field description tells users to paste the URL of an uploaded image.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("Создание полей списков бронирования автотранспорта")
                                            .Do(new AddNoteColumnToList
                                            {
                                                ListInternalName = LIST_NAME_MACHINES_LIST,
                                                InternalName = "Description",
                                                DisplayName = "Описание",
                                                RichText = false,
                                                NumberOfLines = 6,
                                                Required = false,
                                                ShowInDisplayForm = true,
                                                ShowInEditForm = true,
                                                ShowInNewForm = true
                                            })
                                            .Do(new RenameListColumn
                                             {
                                                 ListInternalName = LIST_NAME_MACHINES_LIST,
                                                 InternalName = "Title",
                                                 NewDisplayName = "Название автомобиля"
                                             })
                                             .Do(new AddUrlColumnToList
                                             {
                                                 ListInternalName = LIST_NAME_MACHINES_LIST,
                                                 InternalName = "Photo",
                                                 DisplayName = "Фотография автомобиля",
                                                 SPUrlFieldFormatType = SPUrlFieldFormatType.Image,
                                                 ShowInDisplayForm = true,
                                                 ShowInEditForm = true,
                                                 ShowInNewForm = true,
                                                 Description = "Вложите изображение автомобиля, скопируйте URL-адрес изображения, вставьте URL-адрес в это поле"
                                             });

            // Hides the same three calendar fields as the meeting-room list. It then adds the
            // required single-value "Car" lookup to the catalogue's Title, with no delete
            // behavior. Unlike the meeting-room list, Title keeps its default display name here.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("Настройка полей списка бронирования автотранспорта")
                                                .Do(new HideListColumn
                                                {
                                                    ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                    FieldInternalName = "Category"
                                                })
                                                .Do(new HideListColumn
                                                {
                                                    ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                    FieldInternalName = "Description"
                                                })
                                                .Do(new HideListColumn
                                                {
                                                    ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                    FieldInternalName = "Location"
                                                })
                                                .Do(new AddLookupColumnToList
                                                {
                                                    ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                    InternalName = "Car",
                                                    DisplayName = "Автомобиль",
                                                    LookupListInternalName = LIST_NAME_MACHINES_LIST,
                                                    LookupListFieldName = "Title",
                                                    ShowInNewForm = true,
                                                    ShowInDisplayForm = true,
                                                    ShowInEditForm = true,
                                                    RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None,
                                                    Required = true,
                                                    IsMultipleValue = false
                                                });

            // Turns off paging with a row limit of 1000 on the catalogue's default view. It also
            // fixes the view's columns to Title, Description and Photo in that order, retitles the
            // view, and sets JSLink with the same load order as the meeting rooms but a different
            // page script.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("Настройка представлений списка автомобилей")
                                                .Do(new SetViewTitle
                                                {
                                                    ListInternalName = LIST_NAME_MACHINES_LIST,
                                                    ViewTitle = "Все элементы",
                                                    NewTitle = VIEW_TITLE_ALL_MACHINES
                                                })
                                                .Do(new SetDefaultViewPaging
                                                {
                                                    ListInternalName = LIST_NAME_MACHINES_LIST,
                                                    IsPaged = false,
                                                    RowLimit = 1000
                                                })
                                                .Do(new SetDefaultViewColumnInOrder
                                                {
                                                    ListInternalName = LIST_NAME_MACHINES_LIST,
                                                    InternalNames = new string[] 
                                                    {
                                                        "Title",
                                                        "Description",
                                                        "Photo"
                                                    }
                                                })
                                                .Do(new SetXsltListWebPartJSLink
                                                {
                                                    WebPartTitle = LIST_TITLE_MACHINES_LIST,
                                                    PageRelativeUrl = VIEW_ALL_MACHINES_URL,
                                                    JSLinkURL = "/_layouts/15/jQuery/jquery-1.9.1.min.js|/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js|/_layouts/15/DALTEDOR.Typical/js/reserving.js"

                                                });

            // Attaches the "Cars" tab to all forms of the car catalogue. The tab's Id matches the
            // "Ribbon.Cars" id passed to the hide-ribbon script for that list's page.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("Настройка панели инструментов списка автомобилей")
                                                .Do(new AddTab
                                                {
                                                    ListInternalName = LIST_NAME_MACHINES_LIST,
                                                    Tab = CreateCarTabDefinition(),
                                                    ListForms = FluentRibbon.ListForms.All
                                                });

            // Adds four scripts one by one to the booking list's view titled "Календарь".
            // Registration order is jQuery, jQuery UI, the shared library and then the calendar
            // script, so later scripts follow their dependencies. The view title must match the
            // calendar view's actual title.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("Добавление скриптов на страницу бронирования автотранспорта")
                                                    .Do(new AddJavaScriptToListView
                                                    {
                                                        ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                        ViewTitle = "Календарь",
                                                        ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.min.js"
                                                    })
                                                    .Do(new AddJavaScriptToListView
                                                    {
                                                        ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                        ViewTitle = "Календарь",
                                                        ScriptPath = "/_layouts/15/jQuery/jquery-ui-1.9.2.custom.min.js"
                                                    })
                                                    .Do(new AddJavaScriptToListView
                                                    {
                                                        ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                        ViewTitle = "Календарь",
                                                        ScriptPath = "/_layouts/15/DALTEDOR.Javascript2013/DALTEDOR.Javascript.js"
                                                    })
                                                    .Do(new AddJavaScriptToListView
                                                    {
                                                        ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                        ViewTitle = "Календарь",
                                                        ScriptPath = "/_layouts/15/DALTEDOR.Typical/js/reserving_calendar.js"
                                                    });


            // After-events for car bookings run once an item has been saved.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("Добавление приемников событий списка бронирования автотранспорта")
                                                .Do(new AddEventReceiverToList
                                                {
                                                    InternalName = LIST_NAME_AUTOTRANSPORT,
                                                    EventReceiverType = SPEventReceiverType.ItemAdded,
                                                    AssemblyFullName = ASSEMBLY_FULL_NAME,
                                                    ClassFullName = CARS_ER_CLASS_FULL_NAME
                                                })
                                                .Do(new AddEventReceiverToList
                                                {
                                                    InternalName = LIST_NAME_AUTOTRANSPORT,
                                                    EventReceiverType = SPEventReceiverType.ItemUpdated,
                                                    AssemblyFullName = ASSEMBLY_FULL_NAME,
                                                    ClassFullName = CARS_ER_CLASS_FULL_NAME
                                                });

            // Hide-ribbon web part on the calendar page of car bookings. Its tab id
            // "Ribbon.CarReservations" corresponds to the "CarReservations" tab added at the end
            // of this method.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("").Do(new AddContentEditorWebPartToPage
            {
                PageUrl = VIEW_URL_RESERVING_MACHINES,
                Content = GetHideStandardListRibbonScript(LIST_TITLE_AUTOTRANSPORT, "Ribbon.CarReservations")
            });

            // Hide-ribbon web part on the catalogue's AllItems page, paired with the "Cars" tab.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("").Do(new AddContentEditorWebPartToPage
            {
                PageUrl = VIEW_ALL_MACHINES_URL,
                Content = GetHideStandardListRibbonScript(LIST_TITLE_MACHINES_LIST, "Ribbon.Cars")
            });

            // Before-events on car bookings run before the item is saved, so the receiver can
            // inspect the new values and cancel the add or update. They are bound to the same
            // class as the after-events.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("")
                                                      .Do(new AddEventReceiverToList
                                                       {
                                                           InternalName = LIST_NAME_AUTOTRANSPORT,
                                                           EventReceiverType = SPEventReceiverType.ItemAdding,
                                                           AssemblyFullName = ASSEMBLY_FULL_NAME,
                                                           ClassFullName = CARS_ER_CLASS_FULL_NAME
                                                       })
                                                      .Do(new AddEventReceiverToList
                                                      {
                                                          InternalName = LIST_NAME_AUTOTRANSPORT,
                                                          EventReceiverType = SPEventReceiverType.ItemUpdating,
                                                          AssemblyFullName = ASSEMBLY_FULL_NAME,
                                                          ClassFullName = CARS_ER_CLASS_FULL_NAME
                                                      });
            // Attaches the booking tab to all forms of the car booking list.
            dataModel.Module(MODULE_NAME_RESERVATIONS_CARS).Upgrade("Настройка панели инструментов бронирования автотранспорта")
                                                .Do(new AddTab
                                                {
                                                    ListInternalName = LIST_NAME_AUTOTRANSPORT,
                                                    Tab = CreateCarReservationTabDefinition(),
                                                    ListForms = FluentRibbon.ListForms.All
                                                });
        }

        /// <summary>
        /// Builds an inline script element that calls setupStandardListRibbonVisibility(listTitle,
        /// ribbonTabId). The function itself must come from a script already loaded on the page.
        /// Both arguments are inserted verbatim inside double quotes, so they must contain none.
        /// </summary>
        private string GetHideStandardListRibbonScript(string listTitle, string ribbonTabId)
        {
            // Example: ("Автомобили", "Ribbon.Cars") produces a script element whose body is
            // setupStandardListRibbonVisibility("Автомобили", "Ribbon.Cars").
            return "<script type=\"text/javascript\">setupStandardListRibbonVisibility(\"" + listTitle + "\", \"" + ribbonTabId + "\")</script>";
        }

        #endregion

        #region Ribbon settings

        /// <summary>
        /// Common starting point for every ribbon button. Image and ToolTip are replaced with fresh
        /// empty objects so that callers can assign Url16, Url32, Title and Description on them
        /// directly.
        /// </summary>
        private FluentRibbon.Definitions.Controls.ButtonDefinition CreateButton()
        {
            // Gets a button from the library's random factory. Each caller then overwrites Id, so
            // the final identifier is the one the caller sets.
            FluentRibbon.Definitions.Controls.ButtonDefinition button = FluentRibbon.Libraries.ControlLibrary.CreateRandomButton();
            // Sets the same template alias on every button, which places them all in one slot of
            // the group template.
            button.TemplateAlias = "o1";
            button.Image = new FluentRibbon.Definitions.ImageDefinition();
            button.ToolTip = new FluentRibbon.Definitions.ToolTipDefinition();
            return button;
        }

        /// <summary>
        /// Builds the catalogue's add-car button. CommandJavaScript runs on click and
        /// CommandEnableJavaScript decides whether the button is enabled. Both name functions that
        /// the page's scripts must define.
        /// </summary>
        private FluentRibbon.Definitions.Controls.ButtonDefinition CreateNewCarButton()
        {
            FluentRibbon.Definitions.Controls.ButtonDefinition button = CreateButton();
            button.Title = "Добавить автомобиль";
            button.Image.Url16 = "/_layouts/15/images/DALTEDOR.Typical/Cars/newcar16.png";
            button.Image.Url32 = "/_layouts/15/images/DALTEDOR.Typical/Cars/newcar32.png";
            button.CommandEnableJavaScript = "enableNewCarButton()";
            button.CommandJavaScript = "newCar()";
            button.ToolTip.Description = "Добавить информацию о новом автомобиле в список автомобилей";
            button.ToolTip.Title = "Добавить новый автомобиль";
            // Id "NewCar" is unique within the "Cars" tab, alongside EditCar and DeleteCar.
            button.Id = "NewCar";
            return button;
        }

        /// <summary>
        /// Edit-car button. Its enable check is a separate script function, so availability can
        /// depend on the current selection.
        /// </summary>
        private FluentRibbon.Definitions.Controls.ButtonDefinition CreateEditCarButton()
        {
            FluentRibbon.Definitions.Controls.ButtonDefinition button = CreateButton();
            button.Title = "Изменить автомобиль";
            button.Image.Url16 = "/_layouts/15/images/DALTEDOR.Typical/Cars/editcar16.png";
            button.Image.Url32 = "/_layouts/15/images/DALTEDOR.Typical/Cars/editcar32.png";
            button.CommandEnableJavaScript = "enableEditCarButton()";
            button.CommandJavaScript = "editCar()";
            button.ToolTip.Description = "Изменить информацию об автомобиле";
            button.ToolTip.Title = "Изменить автомобиль";
            button.Id = "EditCar";
            return button;
        }

        /// <summary>
        /// Delete-car button, the third control in the "Cars" group.
        /// </summary>
        private FluentRibbon.Definitions.Controls.ButtonDefinition CreateDeleteCarButton()
        {
            FluentRibbon.Definitions.Controls.ButtonDefinition button = CreateButton();
            button.Title = "Удалить автомобиль";
            button.Image.Url16 = "/_layouts/15/images/DALTEDOR.Typical/Cars/deletecar16.png";
            button.Image.Url32 = "/_layouts/15/images/DALTEDOR.Typical/Cars/deletecar32.png";
            button.CommandEnableJavaScript = "enableDeleteCarButton()";
            button.CommandJavaScript = "deleteCar()";
            button.ToolTip.Description = "Удалить информацию об автомобиле";
            button.ToolTip.Title = "Удалить автомобиль";
            button.Id = "DeleteCar";
            return button;
        }

        /// <summary>
        /// Add-booking button for the car booking tab. The group uses the generic ids "New", "Edit"
        /// and "Delete", which differ from the "Cars" tab ids.
        /// </summary>
        private FluentRibbon.Definitions.Controls.ButtonDefinition CreateNewReservationButton()
        {
            FluentRibbon.Definitions.Controls.ButtonDefinition button = CreateButton();
            button.Title = "Забронировать автомобиль";
            button.Image.Url16 = "/_layouts/15/images/DALTEDOR.Typical/Cars/addcarreservation16.png";
            button.Image.Url32 = "/_layouts/15/images/DALTEDOR.Typical/Cars/addcarreservation32.png";
            button.CommandEnableJavaScript = "enableNewCarReservationButton()";
            button.CommandJavaScript = "newCarReservation()";
            button.ToolTip.Description = "Забронировать автомобиль на дату";
            button.ToolTip.Title = "Забронировать автомобиль на дату";
            button.Id = "New";
            return button;
        }

        /// <summary>
        /// Edit-booking button, enabled through enableEditCarReservationButton().
        /// </summary>
        private FluentRibbon.Definitions.Controls.ButtonDefinition CreateEditReservationButton()
        {
            FluentRibbon.Definitions.Controls.ButtonDefinition button = CreateButton();
            button.Title = "Изменить бронь автомобиля";
            button.Image.Url16 = "/_layouts/15/images/DALTEDOR.Typical/Cars/editcarreservation16.png";
            button.Image.Url32 = "/_layouts/15/images/DALTEDOR.Typical/Cars/editcarreservation32.png";
            button.CommandEnableJavaScript = "enableEditCarReservationButton()";
            button.CommandJavaScript = "editCarReservation()";
            button.ToolTip.Description = "Изменить информацию о бронировании автомобиля";
            button.ToolTip.Title = "Изменить информацию о бронировании автомобиля";
            button.Id = "Edit";
            return button;
        }

        /// <summary>
        /// Cancel-booking button that calls deleteCarReservation().
        /// </summary>
        private FluentRibbon.Definitions.Controls.ButtonDefinition CreateDeleteReservationButton()
        {
            FluentRibbon.Definitions.Controls.ButtonDefinition button = CreateButton();
            button.Title = "Снять бронь автомобиля";
            button.Image.Url16 = "/_layouts/15/images/DALTEDOR.Typical/Cars/deletecarreservation16.png";
            button.Image.Url32 = "/_layouts/15/images/DALTEDOR.Typical/Cars/deletecarreservation32.png";
            button.CommandEnableJavaScript = "enableDeleteCarReservationButton()";
            button.CommandJavaScript = "deleteCarReservation()";
            button.ToolTip.Description = "Удалить информацию о бронировании автомобиля";
            button.ToolTip.Title = "Удалить информацию о бронировании автомобиля";
            button.Id = "Delete";
            return button;
        }

        /// <summary>
        /// Tab for the car catalogue. Its Id "Cars" must stay in step with the "Ribbon.Cars"
        /// argument of the hide-ribbon script for that page.
        /// </summary>
        private FluentRibbon.Definitions.TabDefinition CreateCarTabDefinition()
        {
            return new FluentRibbon.Definitions.TabDefinition
            {
                Title = "Автомобили",
                Id = "Cars",
                Groups = new FluentRibbon.Definitions.GroupDefinition[]
                {
                    new FluentRibbon.Definitions.GroupDefinition
                    {
                        // Single "Actions" group laid out by the simple template. The controls
                        // appear in the order new, edit, delete.
                        Title = "Действия",
                        Id = "Actions",
                        Template = FluentRibbon.Libraries.GroupTemplateLibrary.SimpleTemplate,
                        Controls = new FluentRibbon.Definitions.ControlDefinition[] 
                        { 
                            CreateNewCarButton(),
                            CreateEditCarButton(), 
                            CreateDeleteCarButton()
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Tab for car bookings. Its Id "CarReservations" matches the "Ribbon.CarReservations"
        /// argument used on the calendar page.
        /// </summary>
        private FluentRibbon.Definitions.TabDefinition CreateCarReservationTabDefinition()
        {
            return new FluentRibbon.Definitions.TabDefinition
            {
                Title = "Бронирование",
                Id = "CarReservations",
                Groups = new FluentRibbon.Definitions.GroupDefinition[]
                {
                    new FluentRibbon.Definitions.GroupDefinition
                    {
                        // Same group layout as the catalogue tab, here holding the three booking
                        // buttons.
                        Title = "Действия",
                        Id = "Actions",
                        Template = FluentRibbon.Libraries.GroupTemplateLibrary.SimpleTemplate,
                        Controls = new FluentRibbon.Definitions.ControlDefinition[] 
                        { 
                            CreateNewReservationButton(),
                            CreateEditReservationButton(), 
                            CreateDeleteReservationButton()
                        }
                    }
                }
            };
        }

        #endregion
    }
}
