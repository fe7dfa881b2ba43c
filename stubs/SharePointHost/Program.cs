// The example host standing in for a SharePoint farm's front end: typed commands create a site collection and
// show what its webs hold. The farm is kept in the folder "farm" beside the program, saved after every command.
//   mono SharePointHost.exe                 read commands from standard input
//   mono SharePointHost.exe <command> ...   run one command
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using SharePointStandIn;

namespace SharePointHost
{
    internal static partial class Program
    {
        /// <summary>
        /// The farm is read from and written back to this folder rather than kept by a server, so a
        /// command's changes last only because Run saves the folder after it.
        /// </summary>
        private static readonly string FarmFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "farm");

        private const string Help =
            "commands:\n" +
            "  create-site <url> [title] [owner-login] [owner-email]   create a site collection (template STS#0)\n" +
            "  show <url>                                show the web at <url>: permissions, lists, subwebs\n" +
            DataModelHelp +
            "  help | exit";

        private static int Main(string[] args)
        {
            FarmStore.Load(FarmFolder);
            if (args.Length > 0)
                return Run(args.ToList()) ? 0 : 1;

            Console.WriteLine("SharePoint stand-in host, farm in " + FarmFolder + ". Type 'help' for commands.");
            while (true)
            {
                Console.Write("sp> ");
                var line = Console.ReadLine();
                if (line == null) break;
                var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                    .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
                if (words.Count == 0) continue;
                if (words[0] == "exit") break;
                Run(words);
            }
            return 0;
        }

        private static bool Run(List<string> words)
        {
            string Arg(int i, string fallback = null) => words.Count > i ? words[i] : fallback ?? throw new ArgumentException(Help);
            try
            {
                switch (words[0])
                {
                    case "create-site":
                        CreateSite(Arg(1), Arg(2, "Home"), Arg(3, Environment.UserName), Arg(4, ""));
                        break;
                    case "show":
                        using (var site = new SPSite(Arg(1)))
                        using (var web = site.OpenWeb())
                            Show(web, "");
                        break;
                    default:
                        if (!RunDataModel(words) && !RunDocumentStore(words) && !RunPages(words) && !RunRenderedPages(words) && !RunTypical(words) && !RunWeather(words) && !RunAgreement(words) && !RunStationery(words) && !RunTaskExecution(words) && !RunTrip(words) && !RunMigration(words)) Console.WriteLine(Help + DocumentStoreHelp + PagesHelp + RenderedPagesHelp + TypicalHelp + WeatherHelp + AgreementHelp + StationeryHelp + TaskExecutionHelp + TripHelp + MigrationHelp);
                        break;
                }
                WaitForAsyncWork();
                FarmStore.Save(FarmFolder);
                return true;
            }
            catch (Exception exception)
            {
                // A failed command returns before FarmStore.Save, so the folder keeps the farm as
                // it stood before the command; with arguments this gives exit code 1.
                Console.WriteLine("error: " + exception.Message);
                return false;
            }
        }

        private static void CreateSite(string url, string title, string ownerLogin, string ownerEmail)
        {
            var webApplication = SPWebApplication.Lookup(new Uri(url));
            using (var site = webApplication.Sites.Add(url, title, "", 1049, "STS#0", ownerLogin, ownerLogin, ownerEmail))
            using (var web = site.RootWeb)
            {
                Console.WriteLine("created site collection " + site.Url + " (" + site.ID + ")");
                Show(web, "");
            }
        }

        private static void Show(SPWeb web, string indent)
        {
            Console.WriteLine(indent + "web '" + web.Title + "' " + web.Url);
            Console.WriteLine(indent + "  permissions (" + (web.HasUniqueRoleAssignments ? "unique" : "inherited") + "): " + Assignments(web));
            foreach (SPList list in web.Lists)
                Console.WriteLine(indent + "  list '" + list.Title + "' " + list.RootFolder.ServerRelativeUrl + ", " + list.Items.Count + " items, permissions "
                    + (list.HasUniqueRoleAssignments ? Assignments(list) : "inherited"));
            foreach (SPWeb child in web.Webs)
                Show(child, indent + "  ");
        }

        private static string Assignments(SPSecurableObject securable) =>
            string.Join("; ", securable.RoleAssignments.Cast<SPRoleAssignment>().Select(a =>
                a.Member.Name + " = " + string.Join(", ", a.RoleDefinitionBindings.Cast<SPRoleDefinition>().Select(d => d.Name))));
    }
}
