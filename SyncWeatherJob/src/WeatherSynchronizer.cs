/*
 * Fills one city's row of the weather list ("Данные о погоде", DALTEDOR.Typical.Repository WeatherModuleModule) from the weather web
 * service whose address is the app setting WeatherServiceUrl: the current weather?id=&units=&lang=&appid=)
 * and the forecast for today and tomorrow (forecast/daily, cnt=2). The row is found by the city code
 * (CityCode = Options.CityID) and updated, or added when the city has none. A failed request (service down,
 * unknown city) throws before the list is touched.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using DALTEDOR.Typical.Repository;
using log4net;
using Microsoft.SharePoint;

namespace SyncWeatherJob
{
    /// <summary>
    /// Синхронизация списка "Данные о погоде" с сервисом погоды
    /// </summary>
    public class WeatherSynchronizer
    {
        public void SyncData(SPWeb web, Options options, ILog log)
        {
            var current = Request<CurrentWeather>("weather", options, "");
            var forecast = Request<DailyForecast>("forecast/daily", options, "&cnt=2");
            var today = forecast.List[0];
            var tomorrow = forecast.List[1];

            var repository = new DALTEDORTypicalRepositoryFactory().WeatherModuleModule.WeatherInfoRepository;
            var info = repository.GetAllEntities(web, false).FirstOrDefault(e => e.CityCode == options.CityID)
                       ?? new WeatherModuleWeatherInfoEntity { CityCode = options.CityID };
            info.CityName = options.CityTitle;
            info.NowDegrees = Degrees(current.Main.Temp);
            info.NowWeatherDesc = current.Weather[0].Description;
            info.TodayWeatherImageName = today.Weather[0].Icon;
            info.TodayMinDegrees = Degrees(today.Temp.Min);
            info.TodayMaxDegrees = Degrees(today.Temp.Max);
            info.TomorrowWeatherImageName = tomorrow.Weather[0].Icon;
            info.TomorrowMinDegrees = Degrees(tomorrow.Temp.Min);
            info.TomorrowMaxDegrees = Degrees(tomorrow.Temp.Max);

            if (info.ID == 0)
                repository.Add(info, web);
            else
                repository.Update(info, web);
            log.InfoFormat("Погода по городу {0} записана (элемент {1}): сейчас {2}, {3}; сегодня {4}..{5}; завтра {6}..{7}",
                info.CityName, info.ID, info.NowDegrees, info.NowWeatherDesc, info.TodayMinDegrees, info.TodayMaxDegrees,
                info.TomorrowMinDegrees, info.TomorrowMaxDegrees);
        }

        private static T Request<T>(string method, Options options, string extra)
        {
            var url = ConfigurationManager.AppSettings["WeatherServiceUrl"].TrimEnd('/') + "/" + method
                      + "?id=" + Uri.EscapeDataString(options.CityID) + "&units=" + Uri.EscapeDataString(options.Units)
                      + "&lang=" + Uri.EscapeDataString(options.Lang) + "&appid=" + Uri.EscapeDataString(options.Appid) + extra;
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return new JavaScriptSerializer().Deserialize<T>(client.DownloadString(url));
        }

        private static int Degrees(double value)
        {
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        #region Ответы сервиса погоды

        public class Condition
        {
            public string Description { get; set; }
            public string Icon { get; set; }
        }

        public class CurrentWeather
        {
            public Condition[] Weather { get; set; }
            public CurrentMain Main { get; set; }
        }

        public class CurrentMain
        {
            public double Temp { get; set; }
        }

        public class DailyForecast
        {
            public Day[] List { get; set; }
        }

        public class Day
        {
            public DayTemp Temp { get; set; }
            public Condition[] Weather { get; set; }
        }

        public class DayTemp
        {
            public double Min { get; set; }
            public double Max { get; set; }
        }

        #endregion
    }
}
