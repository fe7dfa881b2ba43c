/*
 * Tests the weather sync console job against a stub weather service, which WeatherServiceFixture
 * starts as a separate dotnet process once for the class and kills afterwards. Each test creates
 * its own site with the weather list installed through the data model. It then runs the job either
 * through the assembly's entry point with an options XML file or by calling
 * WeatherSynchronizer.SyncData directly. The resulting list row is compared with the forecast
 * fetched from the same stub.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using log4net;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.Typical.SharePointDataModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using SyncWeatherJob;

namespace SyncWeatherJob.Tests
{
    /// <summary>Runs stubs/WeatherService on the address of the app setting WeatherServiceUrl.</summary>
    public sealed class WeatherServiceFixture : IDisposable
    {
        public static readonly string Url = ConfigurationManager.AppSettings["WeatherServiceUrl"];
        private readonly Process process;

        public WeatherServiceFixture()
        {
            // The stub's dll path comes from an assembly metadata attribute keyed WeatherService
            // on this test assembly; First throws if that attribute is absent.
            var dll = typeof(WeatherServiceFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "WeatherService").Value;
            process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + new Uri(Url).GetLeftPart(UriPartial.Authority)) { UseShellExecute = false });
            // The loop waits for the stub to listen. A WebException that carries a response (an
            // HTTP error for city 0) ends the wait. One without a response is retried every 200 ms
            // while attempt is below 100, after which the exception escapes the constructor.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    new WebClient().DownloadString(Url + "weather?id=0&appid=test");
                }
                catch (WebException e) when (e.Response != null)
                {
                    break;
                }
                catch (WebException) when (attempt < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            // Waits for the killed process to exit before the fixture is gone.
            process.Kill();
            process.WaitForExit();
        }
    }

    public class SyncWeatherJobTests : IClassFixture<WeatherServiceFixture>
    {
        private const string WeatherList = "Данные о погоде";

        private static SPWeb NewSiteWithWeatherList(string url)
        {
            // The SPSite returned by Add is disposed, and the site is reopened by URL for the web
            // that the test keeps.
            SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", "CONTOSO\\admin", "CONTOSO\\admin", "").Dispose();
            var web = new SPSite(url).OpenWeb();
            // Installing WeatherModule from the data model creates the weather list in the new
            // web.
            new DataModelConfigurationService().Install(new DataModelConfigurator().GetDataModel(), "WeatherModule", web);
            return web;
        }

        [Fact]
        public void Job_fills_the_city_row_from_the_service_and_updates_it_on_the_next_run()
        {
            var web = NewSiteWithWeatherList("http://weather.test/sites/job");
            var optionsFile = Path.GetTempFileName();
            File.WriteAllText(optionsFile, "<Options><WebUrl>http://weather.test/sites/job</WebUrl><CityID>524901</CityID><CityTitle>Москва</CityTitle>"
                + "<Units>metric</Units><Appid>test</Appid><Lang>ru</Lang></Options>");

            var main = typeof(WeatherSynchronizer).Assembly.EntryPoint;
            // The job runs twice with the same options, and the single row asserted below shows
            // that the second run updated the city's row instead of adding another.
            main.Invoke(null, new object[] { new[] { optionsFile } });
            main.Invoke(null, new object[] { new[] { optionsFile } });

            var item = Assert.Single(web.Lists[WeatherList].Items.Cast<SPListItem>());
            var forecast = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(new WebClient { Encoding = Encoding.UTF8 }
                .DownloadString(WeatherServiceFixture.Url + "forecast/daily?id=524901&cnt=2&units=metric&lang=ru&appid=test"));
            var days = ((object[])forecast["list"]).Cast<Dictionary<string, object>>().ToArray();
            // Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
            Func<int, string, int> degrees = (day, bound) => (int)Math.Round(Convert.ToDouble(((Dictionary<string, object>)days[day]["temp"])[bound]), MidpointRounding.AwayFromZero);
            Func<int, object> icon = day => ((Dictionary<string, object>)((object[])days[day]["weather"])[0])["icon"];
            Assert.Equal("Москва", item["Title"]);
            Assert.Equal("524901", item["CityCode"]);
            Assert.Equal(degrees(0, "min"), Convert.ToInt32(item["TodayMinDegrees"]));
            Assert.Equal(degrees(0, "max"), Convert.ToInt32(item["TodayMaxDegrees"]));
            Assert.Equal(degrees(1, "min"), Convert.ToInt32(item["TomorrowMinDegrees"]));
            Assert.Equal(degrees(1, "max"), Convert.ToInt32(item["TomorrowMaxDegrees"]));
            Assert.Equal(icon(0), item["TodayWeatherImageName"]);
            Assert.Equal(icon(1), item["TomorrowWeatherImageName"]);
            // The current temperature is only required to lie within today's range, widened by one
            // degree on each side.
            Assert.InRange(Convert.ToInt32(item["NowDegrees"]), degrees(0, "min") - 1, degrees(0, "max") + 1);
            // Lowercase Cyrillic letters and spaces only.
            Assert.Matches("^[а-я ]+$", (string)item["NowWeatherDesc"]);
        }

        [Fact]
        public void A_missing_options_file_is_not_created()
        {
            var optionsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

            typeof(WeatherSynchronizer).Assembly.EntryPoint.Invoke(null, new object[] { new[] { optionsFile } });

            // A missing options file must be left missing after the job runs.
            Assert.False(File.Exists(optionsFile));
        }

        [Fact]
        public void Unknown_city_fails_before_the_list_is_touched()
        {
            var web = NewSiteWithWeatherList("http://weather.test/sites/unknown");
            var options = new Options { WebUrl = web.Url, CityID = "1", CityTitle = "Нигде", Units = "metric", Appid = "test", Lang = "ru" };

            // City ID 1 is unknown to the stub, which answers 404; SyncData lets the WebException
            // out.
            var error = Assert.Throws<WebException>(() => new WeatherSynchronizer().SyncData(web, options, LogManager.GetLogger(GetType())));

            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)error.Response).StatusCode);
            // No row exists, so the failure came before anything was written to the list.
            Assert.Equal(0, web.Lists[WeatherList].Items.Count);
        }
    }
}
