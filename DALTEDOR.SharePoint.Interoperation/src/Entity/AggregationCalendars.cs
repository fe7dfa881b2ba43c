/*
 * Describes calendar overlays and recurrence rules as classes shaped for XmlSerializer.
 * AggregationCalendars is the root and holds a flat list of AggregationCalendar elements. Each
 * calendar's constructor reads a target web, list and view and fills its own attributes and a
 * nested CalendarSettings from them, so an overlay can be built from live SharePoint objects and
 * then serialized. CalendarReccurenceData, CalendarRule and CalendarRepeat form the recurrence
 * tree, in which the repeat element's name is chosen by the concrete settings subclass.
 * CalendarViewParameters holds field names and view options and carries no serialization
 * attributes.
 */
using DALTEDOR.Caml;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    [Serializable]
    [XmlRoot("AggregationCalendars")]
    public class AggregationCalendars
    {
        /// <summary>
        /// Each calendar is written as a direct AggregationCalendar child of the root, with no
        /// wrapping collection element.
        /// </summary>
        [XmlElement("AggregationCalendar")]
        public List<AggregationCalendar> Calendars { get; set; }

        public AggregationCalendars()
        {
            Calendars = new List<AggregationCalendar>();
        }

        public void Add(AggregationCalendar calendar)
        {
            Calendars.Add(calendar);
        }
    }

    /// <summary>
    /// Объект для спомощи XmlSerializer
    /// </summary>
    public class AggregationCalendar
    {
        [XmlAttribute("Id")]
        public string Id { get; set; }
        [XmlAttribute("Type")]
        public CalendarType Type { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("Description")]
        public string Description { get; set; }
        [XmlAttribute("Color")]
        public int Color { get; set; }
        [XmlAttribute("AlwaysShow")]
        public bool AlwaysShow { get; set; }
        [XmlAttribute("CalendarUrl")]
        public string CalendarUrl { get; set; }
        [XmlElement("Settings")]
        public CalendarSettings Settings { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it leaves every property at its
        /// default.
        /// </summary>
        public AggregationCalendar()
        {
        }

        public AggregationCalendar(string overlayListInternalName, SPWeb targetWeb,
                                   string targetListInternalName, string targetListViewDisplayName,
                                   string name = "", string description = "", int color = 1, bool alwaysShow = false, bool isLibrary = false)
        {
            // Settings are built first; if building them throws, no other property has been
            // assigned yet.
            Settings = new CalendarSettings(targetWeb, targetListInternalName, targetListViewDisplayName, isLibrary);

            // The "B" format writes the GUID inside braces, the same form used for ListId and
            // ViewId.
            Id = Guid.NewGuid().ToString("B");
            Type = CalendarType.SharePoint;
            Name = name;
            Description = description;
            Color = color;
            AlwaysShow = alwaysShow;
            // For a web at /sites/team and a list named Events this gives
            // /sites/team/Lists/Events/calendar.aspx.
            CalendarUrl = SPUtility.ConcatUrls(targetWeb.ServerRelativeUrl,
                                               string.Format("/Lists/{0}/calendar.aspx", targetListInternalName));

            // An empty or null name falls back to the target web's title, replacing the value
            // assigned above.
            if (string.IsNullOrEmpty(name))
                Name = targetWeb.Title;
        }
    }

    /// <summary>
    /// Объект для помощи XmlSerializer
    /// </summary>
    public class CalendarSettings
    {
        [XmlAttribute("WebUrl")]
        public string WebUrl { get; set; }

        [XmlAttribute("ListId")]
        public string ListId { get; set; }

        [XmlAttribute("ViewId")]
        public string ViewId { get; set; }

        [XmlAttribute("ListFormUrl")]
        public string ListFormUrl { get; set; }


        public CalendarSettings()
        {
        }

        public CalendarSettings(SPWeb web, string listInternalName, string viewDisplayName, bool isLibrary = false)
        {
            // This is the absolute URL of the web, unlike the server-relative CalendarUrl on the
            // calendar.
            WebUrl = web.Url;

            var listService = new Service.ListService() { IsLibrary = isLibrary };
            var list = listService.GetList(web, listInternalName);

            ListId = list.ID.ToString("B");
            ListFormUrl = list.DefaultDisplayFormUrl;


            var viewService = new Service.ListViewService();
            // The view is looked up by display name within the list just resolved, so the name
            // must belong to a view of that list.
            var view = viewService.GetByDisplayName(web, list, viewDisplayName);
            ViewId = view.ID.ToString("B");
        }
    }

    [Serializable]
    [XmlRoot("recurrence")]
    public class CalendarReccurenceData
    {
        [XmlElement("rule")]
        public CalendarRule Rule { get; set; }
    }

    [Serializable]
    [XmlRoot("rule")]
    public class CalendarRule
    {
        [XmlElement("firstDayOfWeek")]
        public CalendarDayOfWeek FirstDayOfWeek { get; set; }

        [XmlElement("repeat")]
        public CalendarRepeat CalendarRepeat { get; set; }

        [XmlElement("repeatForever")]
        public bool RepeatForever { get; set; }
    }

    public class CalendarRepeat
    {
        /// <summary>
        /// The element name selects the subclass: yearly reads as CalendarYearRepeatSettings,
        /// monthly as CalendarMounthRepeatSettings and weekly as CalendarWeekRepeatSettings; when
        /// writing, the runtime type selects the name.
        /// </summary>
        [XmlElement(Type = typeof(CalendarYearRepeatSettings), ElementName = "yearly")]
        [XmlElement(Type = typeof(CalendarMounthRepeatSettings), ElementName = "monthly")]
        [XmlElement(Type = typeof(CalendarWeekRepeatSettings), ElementName = "weekly")]
        public CalendarBaseRepeatSettings RepeatSettings { get; set; }
    }

    /// <summary>
    /// XmlInclude registers the three subclasses so the serializer accepts them wherever the
    /// abstract base type is declared.
    /// </summary>
    [XmlInclude(typeof(CalendarYearRepeatSettings))]
    [XmlInclude(typeof(CalendarMounthRepeatSettings))]
    [XmlInclude(typeof(CalendarWeekRepeatSettings))]
    public abstract class CalendarBaseRepeatSettings
    {
    }

    public class CalendarYearRepeatSettings : CalendarBaseRepeatSettings
    {
        [XmlAttribute("yearFrequency")]
        public int Frequency { get; set; }

        [XmlAttribute("month")]
        public int Mounth { get; set; }

        [XmlAttribute("day")]
        public int Day { get; set; }
    }

    public class CalendarMounthRepeatSettings : CalendarBaseRepeatSettings
    {
        [XmlAttribute("monthFrequency")]
        public int Frequency { get; set; }

        [XmlAttribute("day")]
        public int Day { get; set; }
    }

    public class CalendarWeekRepeatSettings : CalendarBaseRepeatSettings
    {
        [XmlAttribute("weekFrequency")]
        public int Frequency { get; set; }

        [XmlArrayItem(Type = typeof(CalendarDayOfWeek))]
        public HashSet<CalendarDayOfWeek> DaysOfWeek { get; set; }
    }


    /// <summary>
    /// Carries no XML attributes; it holds the internal names of the fields and the options used to
    /// build a calendar view.
    /// </summary>
    public class CalendarViewParameters
    {
        public string FromFieldName { get; set; }

        public string ToFieldName { get; set; }

        public string TitleFieldName { get; set; }

        public string CalendarMonthTitleFieldName { get; set; }

        public string CalendarWeekTitleFieldName { get; set; }

        public string CalendarWeekLocationFieldName { get; set; }

        public string CalendarDayTitleFieldName { get; set; }

        public string CalendarDayLocationFieldName { get; set; }

        /// <summary>
        /// Настройки календарного представления
        /// </summary>
        public DateTimeValues CalendarPresentation { get; set; }

        /// <summary>
        /// Условие отбора
        /// </summary>
        public IExpression Filter { get; set; }
    }
}
