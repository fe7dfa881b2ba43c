/*
 * Builds a SharePoint data model in which DataModelConfigurator creates one DataModel and passes
 * it first to PhonesDataModelConfigurator and then to LeavesDataModelConfigurator. The leaves
 * configurator registers, under one module, a description of the absence list and its columns. It
 * then registers a chain of upgrade steps, each taking the module from version n to n+1, that
 * create the list, add columns, set required flags, views, forms, calendar views, category choices
 * and scripts. Private helpers build the filters, calendar parameters and script markup those
 * steps carry.
 */
using System;
using System.Collections.Generic;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePoint.Interoperation;
using DALTEDOR.SharePoint.Interoperation.Entity;
using System.Reflection;
using DALTEDOR.Caml;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using DALTEDOR.Core;
using Constants = DALTEDOR.Core.Constants;

namespace DALTEDOR.Phones.SharePointDataModel
{
    public class LeavesDataModelConfigurator
    {
        /// <summary>
        /// Every upgrade action below addresses the list by this internal name, so changing it
        /// would make later steps miss a list that earlier steps already created.
        /// </summary>
        public const string LEAVES_LIST_INTERNAL_NAME = "EmployeeLeaves";
        public const string LEAVES_MODULE_NAME = "Leaves";
        public const string LEAVES_LIST_TITLE = "Отсутствующие сотрудники";

        /// <summary>
        /// These four category values are used twice: as the choices set on the Category column at
        /// step 6→7 and as the exact text the calendar filters compare against, so both uses stay
        /// in step only while they share these constants.
        /// </summary>
        public const string LEAVE_MAIN = "Основной оплачиваемый отпуск";
        public const string LEAVE_WITHOUT_PAY = "Отпуск без содержания";
        public const string LEAVE_ADDITIONAL = "Дополнительный отпуск";
        public const string TRIP = "В командировке";
        
        /// <summary>
        /// Internal column names are shared by the column definitions, the upgrade actions, the
        /// view field lists and the filters.
        /// </summary>
        public const string FIN_CATEGORY = "Category";
        public const string FIN_EVENTDATE = "EventDate";
        public const string FIN_ENDDATE = "EndDate";
        public const string FIN_EMPLOYEE = "Employee";
        public const string FIN_EPLOYEE_POSITION = "EmployeePosition";
        public const string FIN_ALTERNATE = "Alternate";
        public const string FIN_ALTERNATE_POSIITON = "AlternatePosition";
        public const string FIN_COMMENT = "Comment";

        public const string FIN_TITLE = "Title";

        /// <summary>
        /// Records the list and column description on the module, then appends the upgrade chain.
        /// </summary>
        public void Configure(DataModel dataModel)
        {
            // EventDate and EndDate are described as read-only, and Title has no PropertyType.
            dataModel.Module(LEAVES_MODULE_NAME)
                .List(
                    new ListDefinition
                    {
                        Title = LEAVES_LIST_TITLE,
                        InternalName = LEAVES_LIST_INTERNAL_NAME
                    })
                .Column(
                    new ColumnDefinition
                    {
                        InternalName = FIN_CATEGORY,
                        DisplayName = "Тип отпуска",
                        PropertyType = typeof(string),
                    })
                .Column(new ColumnDefinition
                {
                    InternalName = FIN_EMPLOYEE,
                    DisplayName = "Сотрудник",
                    PropertyType = typeof(SPFieldLookupValue)
                })
                .Column(new ColumnDefinition
                {
                    InternalName = FIN_EVENTDATE,
                    DisplayName = "Начало",
                    PropertyType = typeof(DateTime),
                    IsReadOnly = true
                })
                .Column(new ColumnDefinition
                {
                    InternalName = FIN_ENDDATE,
                    DisplayName = "Конец",
                    PropertyType = typeof(DateTime),
                    IsReadOnly = true
                })
                .Column(
                    new ColumnDefinition
                    {
                        InternalName = FIN_ALTERNATE,
                        DisplayName = "Заместитель",
                        PropertyType = typeof(SPFieldLookupValue)
                    })
                .Column(new ColumnDefinition
                    {
                        InternalName = FIN_TITLE,
                        DisplayName = "Название"
                    });

            // Runs after the list and column description is registered. It is virtual, so a
            // subclass can replace the upgrade chain while keeping the description.
            ConfigureUpgrade(dataModel);
        }

        /// <summary>
        /// Registers eight consecutive steps from version 0 to 8 on the same module. Each step's
        /// actions are listed in the order in which they are written.
        /// </summary>
        protected virtual void ConfigureUpgrade(DataModel dataModel)
        {
            // No later step adds Category, EventDate, EndDate or Title, yet later steps rename,
            // filter or reference them. They come from the columns of the SharePoint Events list
            // template chosen here.
            dataModel.Module(LEAVES_MODULE_NAME)
                .Upgrade(0, 1)
                    .Do(new CreateList
                    {
                        Title = LEAVES_LIST_TITLE,
                        Description = "Информация об отсутствии сотрудников",
                        InternalName = LEAVES_LIST_INTERNAL_NAME,
                        IsOnQuickLaunch = true,
                        ListTemplateType = SPListTemplateType.Events
                    });

            // Each dependent position field names as its parent the lookup added by the action
            // just before it. The rename changes only the display name of Category, so filters
            // keyed on the internal name "Category" keep matching.
            dataModel.Module(LEAVES_MODULE_NAME)
                .Upgrade(1, 2)
                    .Do(new AddLookupColumnToList
                            {
                                DisplayName = "Сотрудник",
                                InternalName = FIN_EMPLOYEE,
                                ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                                LookupListFieldName = "FIO",
                                LookupListInternalName = "Phones"
                            })
                    .Do(new AddDependedLookupFieldToList
                            {
                                ListInternalName = LEAVES_LIST_INTERNAL_NAME, 
                                InternalName = FIN_EPLOYEE_POSITION,
                                DisplayName = "Должность",
                                ParentLookupFieldInternalName = FIN_EMPLOYEE,
                                LookupFieldInParentList = "Должность"
                            })
                    .Do(new RenameListColumn
                             {
                                 ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                                 InternalName = FIN_CATEGORY,
                                 NewDisplayName = "Причина отсутствия"
                             })
                    .Do(new AddLookupColumnToList
                            {
                                DisplayName = "Заместитель",
                                InternalName = FIN_ALTERNATE,
                                ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                                LookupListFieldName = "FIO",
                                LookupListInternalName = "Phones"
                            })
                    .Do(new AddDependedLookupFieldToList
                            {
                                ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                                InternalName = FIN_ALTERNATE_POSIITON,
                                DisplayName = "Должность заместителя",
                                ParentLookupFieldInternalName = FIN_ALTERNATE,
                                LookupFieldInParentList = "Должность"
                            })
                    .Do(new AddTextColumnToList
                            {
                                ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                                DisplayName = "Примечание",
                                InternalName = FIN_COMMENT
                            });

            // Employee becomes required and Title optional. No form or view field list below
            // includes Title, so without this step new items would demand a value nobody can
            // enter.
            dataModel.Module(LEAVES_MODULE_NAME)
                .Upgrade(2, 3)
                .Do(new SetFieldRequired
                {
                    InternalName = FIN_EMPLOYEE,
                    IsReqired = true,
                    ListInternalName = LEAVES_LIST_INTERNAL_NAME
                })
                .Do(new SetFieldRequired
                {
                    InternalName = FIN_TITLE,
                    IsReqired = false,
                    ListInternalName = LEAVES_LIST_INTERNAL_NAME
                });

            // The default view and both added views show the same seven columns, without Category
            // or Title. The two added views differ only in their query.
            dataModel.Module(LEAVES_MODULE_NAME).Upgrade(3, 4)
                .Do(new SetDefaultViewColumnInOrder
                            {
                                ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                                InternalNames = new string[]{FIN_EMPLOYEE, FIN_EPLOYEE_POSITION, FIN_EVENTDATE, FIN_ENDDATE, FIN_ALTERNATE, FIN_ALTERNATE_POSIITON, FIN_COMMENT}

                            })
                .Do(new AddViewToList{
                             ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                             FieldsInternalNames = new string[] { FIN_EMPLOYEE, FIN_EPLOYEE_POSITION, FIN_EVENTDATE, FIN_ENDDATE, FIN_ALTERNATE, FIN_ALTERNATE_POSIITON, FIN_COMMENT }, 
                             ViewInternalName = "Now_Leaves",
                             DisplayName = "Сейчас отсутствуют",
                             ViewQuery = CreateCurrentLeavesQuery(FIN_EVENTDATE, FIN_ENDDATE)
                         })
                .Do(new AddViewToList
                         {
                             ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                             FieldsInternalNames = new string[] { FIN_EMPLOYEE, FIN_EPLOYEE_POSITION, FIN_EVENTDATE, FIN_ENDDATE, FIN_ALTERNATE, FIN_ALTERNATE_POSIITON, FIN_COMMENT },
                             ViewInternalName = "Current_Leaves",
                             DisplayName = "Ближайшее время",
                             ViewQuery = CreateNearestLeavesQuery(FIN_EVENTDATE, FIN_ENDDATE)
                         });

            // The new and display forms list Category as an eighth field, while the reorder action
            // lists only the seven without it.
            dataModel.Module(LEAVES_MODULE_NAME).Upgrade(4, 5)
                .Do(new SetViewColumnInForm {
                    ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                    PageType = PAGETYPE.PAGE_NEWFORM,
                    InternalNames = new string[] { FIN_EMPLOYEE, FIN_EPLOYEE_POSITION, FIN_EVENTDATE, FIN_ENDDATE, FIN_ALTERNATE, FIN_ALTERNATE_POSIITON, FIN_COMMENT, FIN_CATEGORY }
                })
                .Do(new SetViewColumnInForm
                {
                    ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                    PageType = PAGETYPE.PAGE_DISPLAYFORM,
                    InternalNames = new string[] { FIN_EMPLOYEE, FIN_EPLOYEE_POSITION, FIN_EVENTDATE, FIN_ENDDATE, FIN_ALTERNATE, FIN_ALTERNATE_POSIITON, FIN_COMMENT, FIN_CATEGORY }
                })
                .Do(new ReorderFieldsInListForms
                {
                    ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                    InternalNames = new string[] { FIN_EMPLOYEE, FIN_EPLOYEE_POSITION, FIN_EVENTDATE, FIN_ENDDATE, FIN_ALTERNATE, FIN_ALTERNATE_POSIITON, FIN_COMMENT },
                    contentTypeName= "Элемент"
                });

            // The vacations calendar reuses LEAVES_MODULE_NAME as its view internal name. Each
            // calendar gets its own parameter object with its own filter.
            dataModel.Module(LEAVES_MODULE_NAME).Upgrade(5, 6)
                .Do(new AddCalendarViewToList
                         {
                             ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                             ViewInternalName = LEAVES_MODULE_NAME,
                             ViewDisplayName = "В отпуске",
                             ViewParameters = GetFilteredCalendar(CreateVacationsQuery())
                         })
                .Do(new AddCalendarViewToList
                {
                    ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                    ViewInternalName = "Trips",
                    ViewDisplayName = TRIP,
                    ViewParameters = GetFilteredCalendar(CreateTripsQuery())
                });

            // Restricts Category to the four constants, which are the same values the calendar
            // filters compare against.
            dataModel.Module(LEAVES_MODULE_NAME).Upgrade(6, 7)
                .Do(new SetChoicesInListColumn
                         {
                             ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                             FieldInternalName = FIN_CATEGORY,
                             Choices = new[] {LEAVE_MAIN, LEAVE_WITHOUT_PAY, LEAVE_ADDITIONAL, TRIP}
                         });

            // Both script files and the content editor part are added to every view of the list.
            // The part's markup calls setupStandardListRibbonVisibility with the list title and a
            // ribbon tab id.
            dataModel.Module(LEAVES_MODULE_NAME).Upgrade(7, 8)
                .Do(new AddJavaScriptToAllListViews
                        {
                            ListInternalName = LEAVES_LIST_INTERNAL_NAME, 
                            ScriptPath = Constants.JavascriptFiles.Global.GetDescription()
                        })
                .Do(new AddJavaScriptToAllListViews
                        {
                            ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                            ScriptPath = Constants.JavascriptFiles.Leaves.GetDescription()
                        })
                .Do(new AddContentEditorWebPartToAllListViews
                         {
                             ListInternalName = LEAVES_LIST_INTERNAL_NAME,
                             Content = GetHideStandardListRibbonScript(LEAVES_LIST_TITLE, "Ribbon.EmployeeLeavesListTab")
                         });
        }



    #region misc
        /// <summary>
        /// For title T and tab id R, this returns &lt;script
        /// type="text/javascript"&gt;setupStandardListRibbonVisibility("T", "R")&lt;/script&gt;,
        /// with both values placed between double quotes as given.
        /// </summary>
        private string GetHideStandardListRibbonScript(string listTitle, string ribbonTabId)
        {
            return @"<script type=""text/javascript"">setupStandardListRibbonVisibility(""" + listTitle + @""", """ + ribbonTabId + @""")</script>";
        }

        /// <summary>
        /// Selects entries whose Category equals TRIP, the value that feeds the Trips calendar.
        /// </summary>
        private IExpression CreateTripsQuery()
        {
            return CreateFilterByCategory(TRIP);
        }

        /// <summary>
        /// Joins the three category filters with the library's + operator. Each one tests the same
        /// single-valued field, so a record can match at most one of them.
        /// </summary>
        private IExpression CreateVacationsQuery()
        {
            Filter f1 = CreateFilterByCategory(LEAVE_MAIN);
            Filter f2 = CreateFilterByCategory(LEAVE_WITHOUT_PAY);
            Filter f3 = CreateFilterByCategory(LEAVE_ADDITIONAL);

            return f1 + f2 + f3;
        }

        /// <summary>
        /// Compares the Category internal name as text for equality. Any entry whose value differs
        /// from the constant, even only in spelling, does not match.
        /// </summary>
        private Filter CreateFilterByCategory(string value)
        {
            return new Filter(FilterType.Eq, FIN_CATEGORY, value, FilterValueType.Text);
        }

        /// <summary>
        /// Returns a new object on each call, so a filter set by one caller does not carry over to
        /// another calendar. Employee titles the day, week and month entries, and Category shows as
        /// the location in day and week views.
        /// </summary>
        private CalendarViewParameters GetCalendar()
        {
            return new CalendarViewParameters
            {
                TitleFieldName = FIN_TITLE,
                FromFieldName = FIN_EVENTDATE,
                ToFieldName = FIN_ENDDATE,
                CalendarDayTitleFieldName = FIN_EMPLOYEE,
                CalendarWeekTitleFieldName = FIN_EMPLOYEE,
                CalendarMonthTitleFieldName = FIN_EMPLOYEE,
                CalendarPresentation = DateTimeValues.Day,
                CalendarDayLocationFieldName = FIN_CATEGORY,
                CalendarWeekLocationFieldName = FIN_CATEGORY
            };
        }

        /// <summary>
        /// Sets the filter on the fresh object from GetCalendar and returns it.
        /// </summary>
        private CalendarViewParameters GetFilteredCalendar(IExpression filter)
        {
            CalendarViewParameters calendarParams = GetCalendar();
            calendarParams.Filter = filter;
            return calendarParams;
        }

        /// <summary>
        /// f1 keeps entries ending on or after today and f2 keeps entries starting on or before
        /// today, joined with *. For example, an entry from yesterday to tomorrow passes both
        /// filters, while one that ended yesterday fails f1.
        /// </summary>
        private Query CreateCurrentLeavesQuery(string startDateFieldIntName, string endDateFieldIntName)
        {
            Filter f1 = new Filter(FilterType.Geq, endDateFieldIntName, new DateTimeValue(DateTimeValues.Today), FilterValueType.DateTime);
            Filter f2 = new Filter(FilterType.Leq, startDateFieldIntName, new DateTimeValue(DateTimeValues.Today), FilterValueType.DateTime);

            return new Query { Where = f1 * f2 };
        }

        private Query CreateNearestLeavesQuery(string startDateFieldIntName, string endDateFieldIntName)
        {
            // c1 is the same pair of tests as the current-leaves query: end on or after today and
            // start on or before today.
            ComplexExpression c1 = new Filter(FilterType.Geq, endDateFieldIntName, new DateTimeValue(DateTimeValues.Today), FilterValueType.DateTime)
                * new Filter(FilterType.Leq, startDateFieldIntName, new DateTimeValue(DateTimeValues.Today), FilterValueType.DateTime);

            // c2 tests only the start date, bounding it above by DateTimeValue(30) and below by
            // today.
            ComplexExpression c2 = new Filter(FilterType.Leq, startDateFieldIntName, new DateTimeValue(30), FilterValueType.DateTime)
                * new Filter(FilterType.Geq, startDateFieldIntName, new DateTimeValue(DateTimeValues.Today), FilterValueType.DateTime);

            // c1 and c2 are joined with +, so this view is built from the current-leaves test plus
            // the start-date window.
            return new Query { Where = c1 + c2 };
        }

        #endregion
    }

    /// <summary>
    /// Entry point that assembles the whole data model from the per-module configurators.
    /// </summary>
    public class DataModelConfigurator
    {
        public DataModel GetDataModel()
        {
            DataModel dataModel = new DataModel("DALTEDORPhones");

            // Phones is configured before Leaves on the same DataModel. The Leaves lookups in step
            // 1→2 point at a list with internal name "Phones" and its "FIO" field.
            new PhonesDataModelConfigurator().Configure(dataModel);
            new LeavesDataModelConfigurator().Configure(dataModel);

            return dataModel;
        }

    }
}
