// Stand-in for the farm connection a program on a SharePoint server gets from the machine (the configuration
// database it is joined to): a program other than the example host, e.g. SyncWeatherJob, opens the farm that
// the host keeps by setting SP_FARM_FOLDER to the host's farm folder. The farm is loaded before the first SPSite is
// opened and saved when the program ends. Also SPSite(url, SPUserToken).
using System;
using SharePointStandIn;

namespace SharePointStandIn
{
    /// <summary>The farm folder named by SP_FARM_FOLDER (none: the farm stays in memory unless the program loads one).</summary>
    public static class FarmFolder
    {
        public static string Path { get; } = Environment.GetEnvironmentVariable("SP_FARM_FOLDER");

        internal static void Attach()
        {
            if (string.IsNullOrEmpty(Path)) return;
            FarmStore.Load(Path);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => FarmStore.Save(Path);
        }
    }
}

namespace Microsoft.SharePoint
{
    public partial class SPSite
    {
        static SPSite()
        {
            FarmFolder.Attach();
        }

        public SPSite(string requestUrl, SPUserToken userToken)
            : this(requestUrl)
        {
            UserToken = userToken;
        }
    }
}
