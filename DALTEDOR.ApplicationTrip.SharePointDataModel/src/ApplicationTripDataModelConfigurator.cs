/*
 * Describes, as data, a SharePoint module for business-trip requests. It covers the lists and
 * typed columns the module works with, plus a numbered chain of upgrade steps: list creation,
 * columns, views, scripts, styles and template files. GetDataModel creates a new DataModel, fills
 * in the list definitions through ConfigureData, then appends the upgrade chain through
 * ConfigureUpgrade and returns the result. Both halves reach the module through the same name,
 * "ApplicationTrip", and repeat the same list and column internal names as literal strings. A
 * rename therefore has to be made in both places. The only shared state is the static template
 * folder path, which the first upgrade step reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.Core;
using DALTEDOR.Caml;
using DALTEDOR.SharePoint.Interoperation.Service;


namespace DALTEDOR.ApplicationTrip.SharePointDataModel
{
    /// <summary>
    /// Keeps no instance fields, only the static template path, so each GetDataModel call builds a
    /// separate model from scratch. The template path is computed once, on first use of the class,
    /// by asking SPUtility for the SharePoint 15 setup folder. Using the class therefore needs the
    /// SharePoint server assemblies to be loadable.
    /// </summary>
    public class ApplicationTripDataModelConfigurator
    {
        /// <summary>
        /// Папка шаблонов оповещений в каталоге компонента (15\TEMPLATE\FEATURES)
        /// </summary>
        private static readonly string templatesFolder = Path.Combine(SPUtility.GetVersionedGenericSetupPath("TEMPLATE", 15),
            "FEATURES", "DALTEDOR.ApplicationTrip_ApplicationTrip", "TemplateFiles");

        /// <summary>
        /// Builds the full model: the list definitions and the whole upgrade chain are both
        /// attached to the one instance before it is returned.
        /// </summary>
        public DataModel GetDataModel()
        {
            // This string names the model as a whole. It is separate from the "ApplicationTrip"
            // module name that both configure methods use inside it.
            DataModel model = new DataModel("ApplicationTripDataModel");

            // ConfigureData is public, so a caller can also fill a DataModel of its own with only
            // the list definitions and no upgrade steps.
            ConfigureData(model);
            // ConfigureUpgrade is private, so the upgrade chain is only attached through this
            // method, and always after the list definitions.
            ConfigureUpgrade(model);

            // The same instance that both configure methods filled is returned to the caller.
            return model;
        }
        /// <summary>
        /// Конфигурация изначального состояния списков
        /// </summary>
        /// <param name="dataModel"></param>
        public void ConfigureData(DataModel dataModel)
        {
            #region Список целей командировки
            // Lookup source list for trip purposes, with only Title declared. The 1→2 step creates
            // a list with this title and internal name, and the Target lookup column in step 2→3
            // points at its Title field.
            ListDefinition tripTarget = dataModel.Module("ApplicationTrip").List(new ListDefinition
            {
                Title = "Цели командировки",
                InternalName = "Trip_Target",
            });
            // The value returned by Column is not used here, because this list declares no further
            // columns.
            tripTarget.Column(new ColumnDefinition()
            {
                DisplayName = "Название",
                InternalName = "Title",
                PropertyType = typeof(String)
            });
            #endregion

            #region Список видов транспорта
            // Second lookup source list, shaped like Trip_Target. The request list's lookup column
            // in step 2→3 reuses the internal name "Transport_Type" as its own column name and
            // points at this list's Title field.
            ListDefinition transportType = dataModel.Module("ApplicationTrip").List(new ListDefinition
            {
                Title = "Виды транспорта",
                InternalName = "Transport_Type",
            });
            // As with Trip_Target, only Title is declared and the return value of Column is
            // discarded.
            transportType.Column(new ColumnDefinition()
            {
                DisplayName = "Название",
                InternalName = "Title",
                PropertyType = typeof(String)
            });
            #endregion

            #region Заявки на командировки
            // The main request list. Its title and internal name match the third list created in
            // step 1→2. The title string is also passed to RibbonService in step 7→8.
            ListDefinition applicationTrips= dataModel.Module("ApplicationTrip").List(new ListDefinition
            {
                Title = "Заявки на командировки",
                InternalName = "Application_Trips",
            });
            // Column calls are chained, so the columns attach to applicationTrips in the order
            // written. Each definition pairs an internal name with the .NET type its values are
            // read as. Multi-value lookups (Target, Trip_Employees, Transport_Type) use
            // SPFieldLookupValueCollection. Author and Editor use SPFieldUserValue. The four dates
            // and Created use DateTime, the two yes/no flags use Boolean, and text, notes and the
            // Status choice use String. Author, Editor and Created are fields SharePoint lists
            // carry already, which is why no upgrade step adds them.
            applicationTrips.Column(new ColumnDefinition()
            {
                DisplayName = "Название",
                InternalName = "Title",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Наименование организации, от имени которой отправляются сотрудники",
                InternalName = "Dispatch_Organization",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Цели командировки",
                InternalName = "Target",
                PropertyType = typeof(SPFieldLookupValueCollection)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Дополнительное описание целей командировок",
                InternalName = "Target_Description",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Полное наименование принимающей организации, включая организационно-правовую форму (ЗАО, ООО и т.п.)",
                InternalName = "OrganizationFullName",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Город командировки (проживания)",
                InternalName = "Trip_City",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Дополнительные сведения о командировке",
                InternalName = "Additional_Info",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Командируемые сотрудники",
                InternalName = "Trip_Employees",
                PropertyType = typeof(SPFieldLookupValueCollection)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Дата и время отправления",
                InternalName = "Start_Date",
                PropertyType = typeof(DateTime)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Дата и время прибытия",
                InternalName = "End_Date",
                PropertyType = typeof(DateTime)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Требование бронирования гостиницы",
                InternalName = "Hotel_Booking",
                PropertyType = typeof(Boolean)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Предпочтительная гостиница",
                InternalName = "Hotel_Name",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Требуется покупка билетов",
                InternalName = "Buy_Ticket",
                PropertyType = typeof(Boolean)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Вид транспорта",
                InternalName = "Transport_Type",
                PropertyType = typeof(SPFieldLookupValueCollection)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Город / Станция выезда в пункт командировки",
                InternalName = "Departure_Station",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Дата и время выезда в пункт командировки",
                InternalName = "Departure_Date",
                PropertyType = typeof(DateTime)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Дополнительная информация про выезд в пункт командировки",
                InternalName = "Departure_Additional_Info",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Город / Станция выезда из пункта командировки",
                InternalName = "Arrival_Station",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Дата и время выезда из пункта командировки",
                InternalName = "Arrival_Date",
                PropertyType = typeof(DateTime)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Дополнительная информация про выезд из пункта командировки",
                InternalName = "Arrival_Additional_Info",
                PropertyType = typeof(String)
            }).Column(new ColumnDefinition()
            {
                DisplayName = "Статус",
                InternalName = "Status",
                PropertyType = typeof(String)
            })
            .Column(new ColumnDefinition()
            {
                DisplayName = "Кем создано",
                InternalName = "Author",
                PropertyType = typeof(SPFieldUserValue)
            })
            .Column(new ColumnDefinition()
            {
                DisplayName = "Кем изменено",
                InternalName = "Editor",
                PropertyType = typeof(SPFieldUserValue)
            })
            .Column(new ColumnDefinition()
            {
                DisplayName = "Создано",
                InternalName = "Created",
                PropertyType = typeof(DateTime)
            });
            
            #endregion

        }
        /// <summary>
        /// Конфигурация апгрейдов
        /// </summary>
        /// <param name="dataModel"></param>
        private void ConfigureUpgrade(DataModel dataModel)
        {
            // Fields that the Trip_Employees people picker in step 2→3 searches in the "Phones"
            // list. No other step uses this list.
            List<string> searchFields = new List<string>() { "FullName", "Title", "Name", "FIO", "UserLookup", "FirstName", "Email" };
            // Only FullName is shown for a chosen employee. It is the same field the
            // Trip_Employees lookup reads its value from.
            List<string> showFields = new List<string>() { "FullName" };

            // Step 0→1 creates a document library for the module's templates, kept off Quick
            // Launch, then uploads three .cshtml files into it. Each upload names the library by
            // its internal name, so the library creation comes first in the chain. The source file
            // is Path.Combine(templatesFolder, name). For example, NewTripTemplate.cshtml is read
            // from the TemplateFiles folder of the module's feature and stored under the same file
            // name. When adding a template, keep FileFullPath and FileName in step.
            dataModel.Module("ApplicationTrip")
                .Upgrade(0, 1)
                .Do(new CreateList()
                {
                    InternalName = "ApplicationTripTemplateLibrary",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.DocumentLibrary,
                    Title = "ApplicationTripTemplateLibrary",
                    Description = "Библиотека шаблонов модуля Заявки на командировки"
                })
                .Do(new AddFileToDocumentLibrary()
                {
                    FileFullPath = Path.Combine(templatesFolder, "NewTripTemplate.cshtml"),
                    FileName = "NewTripTemplate.cshtml",
                    LibInternalName = "ApplicationTripTemplateLibrary"
                })
                .Do(new AddFileToDocumentLibrary()
                {
                    FileFullPath = Path.Combine(templatesFolder, "UpdateTripTemplate.cshtml"),
                    FileName = "UpdateTripTemplate.cshtml",
                    LibInternalName = "ApplicationTripTemplateLibrary"
                })
                .Do(new AddFileToDocumentLibrary()
                {
                    FileFullPath = Path.Combine(templatesFolder, "DeleteTripTemplate.cshtml"),
                    FileName = "DeleteTripTemplate.cshtml",
                    LibInternalName = "ApplicationTripTemplateLibrary"
                });
            #region Третья версия апгрейда
            // Step 1→2 creates the three lists defined in ConfigureData as generic custom lists,
            // using the same titles and internal names. Only the request list goes on Quick Launch
            // and has grid editing turned off; the two lookup source lists stay out of navigation.
            // All three exist one step before any column refers to them. The region label above
            // does not follow the version numbers passed to Upgrade.
            dataModel.Module("ApplicationTrip")
                .Upgrade(1, 2)
                        .Do(new CreateList()
                            {
                                Title = "Цели командировки",
                                InternalName = "Trip_Target",
                                Description = "Справочник - цели командировки",
                                IsOnQuickLaunch = false,
                                ListTemplateType = SPListTemplateType.GenericList //100
                            })
                        .Do(new CreateList()
                            {
                                Title = "Виды транспорта",
                                InternalName = "Transport_Type",
                                Description = "Справочник - виды транспорта",
                                IsOnQuickLaunch = false,
                                ListTemplateType = SPListTemplateType.GenericList //100
                            })
                        .Do(new CreateList()
                            {
                                Title = "Заявки на командировки",
                                InternalName = "Application_Trips",
                                Description = "Список всех заявок на командировки",
                                IsOnQuickLaunch = true,
                                ListTemplateType = SPListTemplateType.GenericList, //100
                                DisableGridEditing = true
                            });
            #endregion

            #region Четвертая версия апгрейда
            // Step 2→3 adds every custom column of Application_Trips. Text columns do not enforce
            // unique values. Longer descriptions are note columns. The four date columns use
            // date-and-time format with today as default, and the two flags are optional and
            // default to false. Target is a multi-value lookup to Trip_Target.Title.
            // Trip_Employees and Transport_Type use the picker variant. All lookups use
            // SPRelationshipDeleteBehavior.None, so deleting a referenced item neither blocks nor
            // cascades. Status offers four fixed choices with "Создана" as default. It is hidden
            // on the new form and shown on the edit form, so a new request starts at the default.
            dataModel.Module("ApplicationTrip")
               .Upgrade(2, 3)
                        .Do(new AddTextColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Dispatch_Organization",
                            DisplayName = "Наименование организации, от имени которой отправляются сотрудники",
                            EnforseUniqueValue = false
                        })
                        .Do(new AddLookupColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Target",
                            DisplayName = "Цели командировки",
                            LookupListInternalName = "Trip_Target",
                            LookupListFieldName = "Title",
                            IsMultipleValue = true,
                            RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None
                        })
                        .Do(new AddNoteColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Target_Description",
                            DisplayName = "Дополнительное описание целей командировок",
                        })
                        .Do(new AddTextColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "OrganizationFullName",
                            DisplayName = "Полное наименование принимающей организации, включая организационно-правовую форму (ЗАО, ООО и т.п.)",
                            EnforseUniqueValue = false
                        })
                        .Do(new AddTextColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Trip_City",
                            DisplayName = "Город командировки (проживания)",
                            EnforseUniqueValue = false
                        })
                        .Do(new AddNoteColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Additional_Info",
                            DisplayName = "Дополнительные сведения о командировке",
                        })
                        .Do(new AddLookupColumnWithPicker()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Trip_Employees",
                            DisplayName = "Командируемые сотрудники",
                            LookupListParentWeb = "",
                            LookupListInternalName = "Phones",
                            LookupListFieldName = "FullName",
                            SearchFields = searchFields,
                            IsMultipleValue = true,
                            RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None,
                            ShowFields = showFields,
                        })
                        .Do(new AddDateTimeColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Start_Date",
                            DisplayName = "Дата и время отправления",
                            DateFormat = SPDateTimeFieldFormatType.DateTime,
                            IsTodayDefaultValue = true
                        })
                        .Do(new AddDateTimeColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "End_Date",
                            DisplayName = "Дата и время прибытия",
                            DateFormat = SPDateTimeFieldFormatType.DateTime,
                            IsTodayDefaultValue = true
                        })
                        .Do(new AddBooleanColumnToList() 
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Hotel_Booking",
                            DisplayName = "Требование бронирования гостиницы",
                            Required = false,
                            DefaultValue = false
                        })
                        .Do(new AddTextColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Hotel_Name",
                            DisplayName = "Предпочтительная гостиница",
                            EnforseUniqueValue = false
                        })
                        .Do(new AddBooleanColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Buy_Ticket",
                            DisplayName = "Требуется покупка билетов",
                            Required = false,
                            DefaultValue = false
                        })
                        .Do(new AddLookupColumnWithPicker()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Transport_Type",
                            DisplayName = "Вид транспорта",
                            LookupListParentWeb = "/applicationtrip",
                            LookupListInternalName = "Transport_Type",
                            LookupListFieldName = "Title",
                            IsMultipleValue = true,
                            RelationshipDeleteBehavior = SPRelationshipDeleteBehavior.None
                        })
                        .Do(new AddTextColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Departure_Station",
                            DisplayName = "Город / Станция выезда в пункт командировки",
                            EnforseUniqueValue = false
                        })
                        .Do(new AddDateTimeColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Departure_Date",
                            DisplayName = "Дата и время выезда в пункт командировки",
                            IsTodayDefaultValue = true,
                            DateFormat = SPDateTimeFieldFormatType.DateTime
                        })
                        .Do(new AddNoteColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Departure_Additional_Info",
                            DisplayName = "Дополнительная информация про выезд в пункт командировки",
                        })
                        .Do(new AddTextColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Arrival_Station",
                            DisplayName = "Город / Станция выезда из пункта командировки",
                            EnforseUniqueValue = false
                        })
                        .Do(new AddDateTimeColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Arrival_Date",
                            DisplayName = "Дата и время выезда из пункта командировки",
                            IsTodayDefaultValue = true,
                            DateFormat = SPDateTimeFieldFormatType.DateTime
                        })
                        .Do(new AddNoteColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Arrival_Additional_Info",
                            DisplayName = "Дополнительная информация про выезд из пункта командировки",
                        })
                        .Do(new AddChoiceColumnToList()
                        {
                            ListInternalName = "Application_Trips",
                            DisplayName = "Статус",
                            InternalName = "Status",
                            ChoiceList = new string[] { "Создана", "На рассмотрении", "Отклонена", "Одобрена" },
                            DefaultValue = "Создана",
                            ShowInEditForm = true,
                            ShowInNewForm = false,
                        });
            #endregion
            #region 5 версия
            // Step 3→4 adds the same jQuery file to the display, edit and new forms, then the
            // module's own scripts: NewFormApplicationTrip.js to the new form and
            // EditFormApplicationTrip.js to the edit form. For each form that gets both, the
            // jQuery step comes first in the chain. The display form receives jQuery only.
            dataModel.Module("ApplicationTrip")
                .Upgrade(3, 4)
                        .Do(new AddJavaScriptToForm()
                        {
                            ListInternalName = "Application_Trips",
                            ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.js",
                            PageType = PAGETYPE.PAGE_DISPLAYFORM
                        })
                        .Do(new AddJavaScriptToForm()
                        {
                            ListInternalName = "Application_Trips",
                            ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.js",
                            PageType = PAGETYPE.PAGE_EDITFORM
                        })
                        .Do(new AddJavaScriptToForm()
                        {
                            ListInternalName = "Application_Trips",
                            ScriptPath = "/_layouts/15/jQuery/jquery-1.9.1.js",
                            PageType = PAGETYPE.PAGE_NEWFORM
                        })
                        .Do(new AddJavaScriptToForm()
                        {
                            ListInternalName = "Application_Trips",
                            ScriptPath = "/_layouts/15/DALTEDOR.ApplicationTrip/NewFormApplicationTrip.js",
                            PageType = PAGETYPE.PAGE_NEWFORM
                        })
                        .Do(new AddJavaScriptToForm()
                        {
                            ListInternalName = "Application_Trips",
                            ScriptPath = "/_layouts/15/DALTEDOR.ApplicationTrip/EditFormApplicationTrip.js",
                            PageType = PAGETYPE.PAGE_EDITFORM
                        });
            #endregion
            #region 6 версия
            // Step 4→5 sets the default view's columns to ID, Author, Created and Status, followed
            // by the organisation and city columns, then adds five views. My_Requests is made the
            // default. It lists only items whose author is the viewing user, and it has no Author
            // column. The other four filter on Status, each with a value copied from the choice
            // list of step 2→3. For example, Done_Requests keeps items whose Status is exactly
            // "Одобрена". Renaming a choice without changing its view leaves that view matching no
            // item with the new value.
            dataModel.Module("ApplicationTrip")
                .Upgrade(4, 5)
                        .Do(new SetDefaultViewColumnInOrder()
                            {
                                ListInternalName = "Application_Trips",
                                InternalNames = new string[]
                                {
                                    "ID",
                                    "Author",
                                    "Created",
                                    "Status",
                                    "Dispatch_Organization",
                                    "OrganizationFullName", 
                                    "Trip_City"
                                }
                            })
                        .Do(new AddViewToList()
                            {
                                ListInternalName = "Application_Trips",
                                FieldsInternalNames = new string[]
                                {
                                    "ID",
                                    "Created",
                                    "Status",
                                    "Dispatch_Organization",
                                    "OrganizationFullName",        
                                    "Trip_City"
                                },
                                IsDefault = true,
                                ViewInternalName = "My_Requests",
                                DisplayName = "Мои заявки",
                                ViewQuery = CreateQueryWhereAuthorIsCurrentUser()
                            })
                        .Do(new AddViewToList()
                            {
                                ListInternalName = "Application_Trips",
                                FieldsInternalNames = new string[]
                                {
                                    "ID",
                                    "Author",
                                    "Created",
                                    "Dispatch_Organization",
                                    "OrganizationFullName", 
                                    "Trip_City"
                                },
                                IsDefault = false,
                                ViewInternalName = "Created_Requests",
                                DisplayName = "Новые заявки",
                                ViewQuery = CreateChoiceTextFilterQuery("Status", "Создана")
                            })
                        .Do(new AddViewToList()
                            {
                                ListInternalName = "Application_Trips",
                                FieldsInternalNames = new string[]
                                {
                                    "ID",
                                    "Author",
                                    "Created",
                                    "Editor",
                                    "Dispatch_Organization",
                                    "OrganizationFullName",
                                    "Trip_City"
                                },
                                IsDefault = false,
                                ViewInternalName = "Done_Requests",
                                DisplayName = "Одобренные заявки",
                                ViewQuery = CreateChoiceTextFilterQuery("Status", "Одобрена")
                            })
                        .Do(new AddViewToList()
                            {
                                ListInternalName = "Application_Trips",
                                FieldsInternalNames = new string[]
                                {
                                    "ID",
                                    "Author",
                                    "Created",
                                    "Editor",
                                    "Dispatch_Organization",
                                    "OrganizationFullName",
                                    "Trip_City"
                                },
                                IsDefault = false,
                                ViewInternalName = "Decline_Requests",
                                DisplayName = "Отклоненные заявки",
                                ViewQuery = CreateChoiceTextFilterQuery("Status", "Отклонена")
                            })
                        .Do(new AddViewToList()
                            {
                                ListInternalName = "Application_Trips",
                                FieldsInternalNames = new string[]
                                {
                                    "ID",
                                    "Author",
                                    "Created",
                                    "Editor",
                                    "Dispatch_Organization",
                                    "OrganizationFullName",
                                    "Trip_City"
                                },
                                IsDefault = false,
                                ViewInternalName = "Work_Requests",
                                DisplayName = "На рассмотрении",
                                ViewQuery = CreateChoiceTextFilterQuery("Status", "На рассмотрении")
                            });
            #endregion
            #region 7 версия
            // Step 5→6 makes Dispatch_Organization, OrganizationFullName and Trip_City required.
            // These are the three text columns that the default view and all five views from step
            // 4→5 display. The flag property is spelled IsReqired in this code.
            dataModel.Module("ApplicationTrip")
                .Upgrade(5, 6)
                        .Do(new SetFieldRequired()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Dispatch_Organization",
                            IsReqired = true
                        })
                        .Do(new SetFieldRequired()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "OrganizationFullName",
                            IsReqired = true
                        })
                        .Do(new SetFieldRequired()
                        {
                            ListInternalName = "Application_Trips",
                            InternalName = "Trip_City",
                            IsReqired = true
                        }); 
            #endregion
            #region 8 версия
            // Step 6→7 attaches two scripts to every view of the request list, in this order:
            // jQuery, whose path comes from GetDescription on a shared constant rather than a
            // literal, then the module's requests.js.
            dataModel.Module("ApplicationTrip")
                .Upgrade(6, 7)
            .Do(new AddJavaScriptToAllListViews()
            {
                ListInternalName = "Application_Trips",
                ScriptPath = Core.Constants.JavascriptFiles.Jquery.GetDescription()
            })
            .Do(new AddJavaScriptToAllListViews()
            {
                ListInternalName = "Application_Trips",
                ScriptPath = "/_layouts/15/DALTEDOR.ApplicationTrip/requests.js"
            });
            #endregion

            #region 9 версия
            // Step 7→8 adds the block-UI script the same way and a content editor web part on
            // every list view. Its content is the script returned by
            // RibbonService.GetHideStandardListRibbonScript for the list title and the tab id
            // "Ribbon.ApplicationTripsListTab". The title passed is the same literal used for the
            // list in ConfigureData and step 1→2, so changing the list title means changing it
            // here too.
            dataModel.Module("ApplicationTrip")
                .Upgrade(7, 8)
            .Do(new AddJavaScriptToAllListViews()
            {
                ListInternalName = "Application_Trips",
                ScriptPath = Core.Constants.JavascriptFiles.JqueryBlockUi.GetDescription()
            })
            .Do(new AddContentEditorWebPartToAllListViews()
            {
                ListInternalName = "Application_Trips",
                Content = RibbonService.GetHideStandardListRibbonScript("Заявки на командировки","Ribbon.ApplicationTripsListTab")
            });
            #endregion

            #region 10 версия
            // Step 8→9 links AllViewApplicationTrip.css to all views of the request list. The path
            // starts at the server root under /_layouts. IsLibrary is false, matching that
            // Application_Trips was created as a generic list in step 1→2 rather than a document
            // library.
            dataModel.Module("ApplicationTrip")
                .Upgrade(8, 9)
                .Do(new AddCSSToAllListViews()
                {
                    ListInternalName = "Application_Trips",
                    CSSPath = "/_layouts/15/DALTEDOR.ApplicationTrip/AllViewApplicationTrip.css",
                    IsLibrary = false,
                    UseWebRelativeURL = false
                });
            #endregion


            #region 11 версия
            // Step 9→10 links the same stylesheet to the display, edit and new forms, so views and
            // forms use one CSS file. The from/to pairs form an unbroken chain from 0 to 10, so a
            // step continuing it would be Upgrade(10, 11).
            dataModel.Module("ApplicationTrip")
                .Upgrade(9, 10)
            .Do(new AddCssLinkToForm()
                {
                    ListInternalName = "Application_Trips",
                    SrcPath = "/_layouts/15/DALTEDOR.ApplicationTrip/AllViewApplicationTrip.css",
                    UseWebRelativeURL = false,
                    PageType = PAGETYPE.PAGE_DISPLAYFORM
                })
            .Do(new AddCssLinkToForm()
                {
                    ListInternalName = "Application_Trips",
                    SrcPath = "/_layouts/15/DALTEDOR.ApplicationTrip/AllViewApplicationTrip.css",
                    UseWebRelativeURL = false,
                    PageType = PAGETYPE.PAGE_EDITFORM
                })
            .Do(new AddCssLinkToForm()
                {
                    ListInternalName = "Application_Trips",
                    SrcPath = "/_layouts/15/DALTEDOR.ApplicationTrip/AllViewApplicationTrip.css",
                    UseWebRelativeURL = false,
                    PageType = PAGETYPE.PAGE_NEWFORM
                });
            #endregion
            }

        /// <summary>
        /// Builds a view query with a single equality condition on a choice field. Step 4→5 calls
        /// it for the four Status views. fieldValue has to be one of the choice strings exactly as
        /// they were defined in step 2→3.
        /// </summary>
        private Query CreateChoiceTextFilterQuery(string fieldInternalName, string fieldValue)
        {
            // A new Query is built on each call, so the views never share one query object.
            Query skinQuery = new Query();
            // Only Where is set; other parts of the query stay as Query leaves them. For example,
            // ("Status", "Отклонена") yields Status Eq "Отклонена", compared as a Choice value,
            // which is what the Decline_Requests view uses.
            skinQuery.Where = new Filter(FilterType.Eq, fieldInternalName, fieldValue, FilterValueType.Choice);
            return skinQuery;
        }
        /// <summary>
        /// Builds the filter for the default My_Requests view: author equals the user looking at
        /// the view.
        /// </summary>
        private Query CreateQueryWhereAuthorIsCurrentUser()
        {
            // A fresh Query is built per call, as in CreateChoiceTextFilterQuery.
            Query skinQuery = new Query();
            // The value is the CAML UserID element rather than a fixed id. SharePoint evaluates it
            // as the current user when the view runs, so the same stored query shows each viewer a
            // different set of items. FilterValueType.User marks the comparison as a user value
            // for the Author field.
            skinQuery.Where = new Filter(FilterType.Eq, "Author", "<UserID Type=\"Integer\" />", FilterValueType.User);
            return skinQuery;
        }
    }
}
