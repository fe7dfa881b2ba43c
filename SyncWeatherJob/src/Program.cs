/*
 * Reads the job's settings from an XML file named by the first command-line argument, opens the
 * SharePoint web at its WebUrl and hands that web, the options and the logger to
 * WeatherSynchronizer.SyncData. Any exception from these steps, including a missing argument or an
 * unreadable file, is logged as an error and not rethrown, so the process always ends normally.
 */
using log4net;
using Microsoft.SharePoint;
using System;
using System.IO;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace SyncWeatherJob
{
    /// <summary>
    /// Read by XmlSerializer: the file's root element is Options, with child elements named after
    /// the properties; an element that is missing leaves its property null.
    /// </summary>
    [Serializable]
    public class Options
    {
        public string WebUrl { get; set; }
        public string CityID { get; set; }
        public string CityTitle { get; set; }
        public string Units { get; set; }
        public string Appid { get; set; }
        public string Lang { get; set; }
    }


    class Program
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        static void Main(string[] args)
        {
            try
            {
                var hasFileArg = args.Length > 0 && !string.IsNullOrEmpty(args[0]);
                // The ApplicationException is caught by the handler below and only logged.
                if (!hasFileArg) throw new ApplicationException("Не удалось получить адрес файла конфигурации");
                var optionsFileUrl = args[0];
                Options options = ExtractOptions(optionsFileUrl);

                // SPUserToken.SystemAccount opens the site with full rights, so the list writes do
                // not depend on the account that runs the job.
                using (SPSite spsite = new SPSite(options.WebUrl, SPUserToken.SystemAccount))
                {
                    using (SPWeb web = spsite.OpenWeb())
                    {
                        log.InfoFormat("Получение погоды по городу:{0} (Код = {1})", options.CityTitle,options.CityID);
                        var synchronizer = new WeatherSynchronizer();
                        synchronizer.SyncData(web, options,log);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.ToString());
            }

        }
        
        private static Options ExtractOptions(string optionsFileUrl)
        {
            // FileMode.Open throws when the file does not exist, and that error ends up in the log
            // too.
            using (FileStream fs = new FileStream(optionsFileUrl, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer xmlser = new XmlSerializer(typeof(Options));
                return (Options)xmlser.Deserialize(fs);
            }
        }

    }
}
