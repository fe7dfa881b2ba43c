/*
 * Lists the twelve calendar months, each tagged with a Description text made of a two-digit month
 * number, a dot and the Russian month name.
 */
using System.ComponentModel;

namespace DALTEDOR.Phones.SharePointDataModel
{
    public enum BirthdayType
    {
        /// <summary>
        /// Values are implicit, so January is 0 and December is 11, one below each description's
        /// number; zero padding keeps the descriptions' string order equal to calendar order.
        /// </summary>
        [Description("01.Январь")]
        January,
        [Description("02.Февраль")]
        February,
        [Description("03.Март")]
        March,
        [Description("04.Апрель")]
        April,
        [Description("05.Май")]
        May,
        [Description("06.Июнь")]
        June,
        [Description("07.Июль")]
        July,
        [Description("08.Август")]
        August,
        [Description("09.Сентябрь")]
        September,
        [Description("10.Октябрь")]
        October,
        [Description("11.Ноябрь")]
        November,
        [Description("12.Декабрь")]
        December,
    }
}
