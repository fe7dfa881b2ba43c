// The example host's command for the weather sync (SyncWeatherJob): installs a module of the typical site's data model (DALTEDOR.Typical.SharePointDataModel) on
// a web, as DALTEDOR.Typical.BL.EventReceiver.Service's FeatureERModuleService does when a feature is activated. No feature of the solution installs module
// "WeatherModule" (the weather list "Данные о погоде" that SyncWeatherJob fills), so this is how the list gets onto a site here.
using System;
using System.Collections.Generic;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.Typical.SharePointDataModel;

namespace SharePointHost
{
    internal static partial class Program
    {
        private const string WeatherHelp =
            "  install-typical-module <url> <module>     install a module of the typical data model (080), e.g. WeatherModule\n";

        private static bool RunWeather(List<string> words)
        {
            if (words[0] != "install-typical-module") return false;
            if (words.Count < 3) throw new ArgumentException(Help + WeatherHelp);
            OnWeb(words[1], web =>
            {
                var model = new DataModelConfigurator().GetDataModel();
                new DataModelConfigurationService().Install(model, words[2], web);
                ShowVersions(model, web);
            });
            return true;
        }
    }
}
