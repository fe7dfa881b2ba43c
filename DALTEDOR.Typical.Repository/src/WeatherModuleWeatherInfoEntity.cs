/*
 * Carries one city's weather row: current, today's and tomorrow's temperatures as whole degrees,
 * plus a description and image names. All properties are plain values filled by the mapping in
 * WeatherModuleModule, except Created, which is read on demand from the underlying list item.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Сущность соответствует списку - Данные о погоде
    /// </summary>
    public class WeatherModuleWeatherInfoEntity : BaseEntity
    {

        /// <summary>
        /// Название города
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// Код Яндекса для города
        /// </summary>
        public string CityCode { get; set; }

        /// <summary>
        /// Картинка для сегодняшнего дня
        /// </summary>
        public string TodayWeatherImageName { get; set; }

        /// <summary>
        /// Картинка для завтрашнего дня
        /// </summary>
        public string TomorrowWeatherImageName { get; set; }

        /// <summary>
        /// Кол-во градусов сейчас
        /// </summary>
        public int NowDegrees { get; set; }

        /// <summary>
        /// Описание погоды сегодня
        /// </summary>
        public string NowWeatherDesc { get; set; }

        /// <summary>
        /// Кол-во градусов сейчас - минимальное за сегодня
        /// </summary>
        public int TodayMinDegrees { get; set; }

        /// <summary>
        /// Кол-во градусов сейчас - максимальное за сегодня
        /// </summary>
        public int TodayMaxDegrees { get; set; }

        /// <summary>
        /// Кол-во градусов завтра - минимальное за сегодня
        /// </summary>
        public int TomorrowMinDegrees { get; set; }

        /// <summary>
        /// Кол-во градусов завтра - максимальное за сегодня
        /// </summary>
        public int TomorrowMaxDegrees { get; set; }

        /// <summary>
        /// Создано
        /// </summary>
        public DateTime Created
        {
            // Read-only and recomputed on each get, so it always reflects the current ListItem.
            get
            {
                // Needs ListItem to be an SPItem: a null ListItem gives a NullReferenceException
                // and any other type gives an InvalidCastException. An empty Created value
                // converts to DateTime.MinValue rather than failing.
                return Convert.ToDateTime(((SPItem)ListItem)["Created"]);
            }
        }

    }
}
