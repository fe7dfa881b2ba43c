/*
 * Item event receiver that runs before an item is added or updated. It derives the hidden sort
 * fields BdMonth and BdDay from the incoming Birthday value. This lets list views order entries by
 * birthday within the year, ignoring the birth year.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.Phones.PhonesEventReceivers
{
    /// <summary>
    /// List Item Events
    /// </summary>
    public class PhonesEventReceiver : SPItemEventReceiver
    {
        /// <summary>
        /// An item is being added.
        /// </summary>
        public override void ItemAdding(SPItemEventProperties properties)
        {
            base.ItemAdding(properties);
            FillHiddenDate(properties);
        }

        /// <summary>
        /// An item is being updated.
        /// </summary>
        public override void ItemUpdating(SPItemEventProperties properties)
        {
            base.ItemUpdating(properties);
            FillHiddenDate(properties);
        }

        private void FillHiddenDate (SPItemEventProperties properties)
        {     
           // AfterProperties holds the values being saved. A null Birthday means the field is
           // empty.
           if (properties.AfterProperties["Birthday"] != null)
            {
                //используем местное время на сервере
                SPTimeZone timezone = properties.Web.RegionalSettings.TimeZone;
                // The stored value is UTC, so it is converted to the web's regional time zone
                // before the day is taken. For example, 1985-03-14T21:00:00Z in a UTC+3 zone
                // becomes local 15 March, giving BdMonth "03.Март" and BdDay 15.
                DateTime spDate = timezone.UTCToLocalTime(SPUtility.CreateDateTimeFromISO8601DateTimeString(properties.AfterProperties["Birthday"].ToString()));
				int day = spDate.Day;
                int month = spDate.Month;

                // The two-digit prefix makes a text sort follow calendar order, for example
                // "02.Февраль" before "10.Октябрь". Without it, "10.Октябрь" would sort before
                // "02.Февраль".
                Dictionary<int, string> monthDictionary = new Dictionary<int, string>
                {
                    {1, "01.Январь"},
                    {2, "02.Февраль"},
                    {3, "03.Март"},
                    {4, "04.Апрель"},
                    {5, "05.Май"},
                    {6, "06.Июнь"},
                    {7, "07.Июль"},
                    {8, "08.Август"},
                    {9, "09.Сентябрь"},
                    {10, "10.Октябрь"},
                    {11, "11.Ноябрь"},
                    {12, "12.Декабрь"}
                };

                //перематываем месяц для сортировки
                properties.AfterProperties["BdMonth"] = monthDictionary[month];  
                properties.AfterProperties["BdDay"] = day;
            }
           else
            {
                //если поле пустое, выставляем самый дальний месяц для корректной сортировки
                properties.AfterProperties["BdMonth"] = "12.Декабрь";
				properties.AfterProperties["BdDay"] = 30;
            }
        }
    }
}
