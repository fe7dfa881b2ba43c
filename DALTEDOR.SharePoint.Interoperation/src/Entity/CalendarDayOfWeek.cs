namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    using System.Xml.Serialization;

    /// <remarks/>
    public enum CalendarDayOfWeek
    {
        /// <remarks/>
        [XmlEnum("mo")]
        Monday,

        /// <remarks/>
        [XmlEnum("tu")]
        Tuesday,

        /// <remarks/>
        [XmlEnum("we")]
        Wednesday,

        /// <remarks/>
        [XmlEnum("th")]
        Thursday,

        /// <remarks/>
        [XmlEnum("fr")]
        Friday,

        /// <remarks/>
        [XmlEnum("sa")]
        Saturday,

        /// <remarks/>
        [XmlEnum("su")]
        Sunday
    }
}
