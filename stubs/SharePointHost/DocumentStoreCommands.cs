// The example host's commands for the document store and the navigation (DALTEDOR.DocumentStore.*, DALTEDOR.Navigation.*): make a subweb, add a folder,
// change or delete an item (SharePoint fires the list's receivers on each), add a quick-launch link through the
// Navigation's own upgrade step (AddLinkToList), and show the global navigation as ASP.NET builds it: the site-map
// providers registered in web.config (system.web/siteMap, beside the program) are made from their type names and the
// default one is asked for the nodes under its root.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using DALTEDOR.Navigation;
using DALTEDOR.Navigation.Repository;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint;

namespace SharePointHost
{
    internal static partial class Program
    {
        /// <summary>
        /// Dispatches the document-store and navigation commands, each through OnWeb against the
        /// web at its URL; lists are found by title or root-folder name. AddQuickLaunchLink makes
        /// each link the next version of a one-step module and reads the current version from the
        /// web's property bag, so a stored 2 gives an upgrade from 2 to 3. ShowNavigation loads the
        /// default site-map provider from the web.config beside the program. It then prints two
        /// levels of nodes under the root.
        /// </summary>
        private const string DocumentStoreHelp =
            "  create-web <url> <name> [title]           make a subweb (template STS#0) under the web at <url>\n" +
            "  deactivate-feature <url> <feature folder> run the feature's FeatureDeactivating, then deactivate it\n" +
            "  add-folder <url> <library> <folder path>  add a folder to a library (fires its receivers)\n" +
            "  update-item <url> <list> <id> [field=value ...]  change an item (fires ItemUpdating/ItemUpdated)\n" +
            "  delete-item <url> <list> <id>             delete an item (fires ItemDeleting/ItemDeleted)\n" +
            "  add-quicklaunch-link <url> <title> <link> <indent> <order>  add a link as an upgrade step (AddLinkToList)\n" +
            "  show-files <url> <library>                show a library's folders and files, with the files' text\n" +
            "  show-navigation <url>                     global navigation from the site-map provider registered in web.config\n";

        private static bool RunDocumentStore(List<string> words)
        {
            string Arg(int i, string fallback = null) => words.Count > i ? words[i] : fallback ?? throw new ArgumentException(Help + DocumentStoreHelp);
            switch (words[0])
            {
                case "create-web":
                    OnWeb(Arg(1), web =>
                    {
                        using (var child = web.Webs.Add(Arg(2), Arg(3, Arg(2)), "", 1049, "STS#0", false, false))
                            Console.WriteLine("created web " + child.Url);
                    });
                    return true;
                case "deactivate-feature":
                    OnWeb(Arg(1), web =>
                    {
                        var definition = System.Xml.Linq.XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "FEATURES", Arg(2), "Feature.xml")).Root;
                        var feature = web.Features[new Guid((string)definition.Attribute("Id"))] ?? throw new ArgumentException("Feature " + Arg(2) + " is not activated.");
                        var receiver = (SPFeatureReceiver)Activator.CreateInstance(System.Reflection.Assembly.Load((string)definition.Attribute("ReceiverAssembly"))
                            .GetType((string)definition.Attribute("ReceiverClass"), true));
                        // SharePoint's Features.Remove calls FeatureDeactivating itself. Here the
                        // host calls it before Remove.
                        receiver.FeatureDeactivating(new SPFeatureReceiverProperties(feature));
                        web.Features.Remove(feature.DefinitionId);
                        Console.WriteLine("deactivated feature '" + (string)definition.Attribute("Title") + "'");
                    });
                    return true;
                case "add-folder":
                    OnWeb(Arg(1), web =>
                    {
                        var path = Arg(3).Trim('/');
                        var parent = FindList(web, Arg(2)).RootFolder.Url + (path.Contains("/") ? "/" + path.Substring(0, path.LastIndexOf('/')) : "");
                        var folder = web.GetFolder(parent).SubFolders.Add(path.Substring(path.LastIndexOf('/') + 1));
                        Console.WriteLine("added folder " + folder.Url + " (item " + folder.Item.ID + ")");
                    });
                    return true;
                case "update-item":
                    OnWeb(Arg(1), web =>
                    {
                        var list = FindList(web, Arg(2));
                        var item = list.GetItemById(int.Parse(Arg(3)));
                        foreach (var assignment in words.Skip(4))
                        {
                            var name = assignment.Substring(0, assignment.IndexOf('='));
                            var value = assignment.Substring(name.Length + 1);
                            var field = list.Fields.GetField(name);
                            item[field.InternalName] = field.Type == SPFieldType.Boolean ? bool.Parse(value)
                                : field.Type == SPFieldType.Number ? double.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
                        }
                        item.Update();
                        Console.WriteLine("updated item " + item.ID + " of '" + list.Title + "'");
                    });
                    return true;
                case "delete-item":
                    OnWeb(Arg(1), web =>
                    {
                        var list = FindList(web, Arg(2));
                        list.GetItemById(int.Parse(Arg(3))).Delete();
                        Console.WriteLine("deleted item " + Arg(3) + " of '" + list.Title + "'");
                    });
                    return true;
                case "add-quicklaunch-link":
                    OnWeb(Arg(1), web => AddQuickLaunchLink(web, Arg(2), Arg(3), double.Parse(Arg(4)), double.Parse(Arg(5))));
                    return true;
                case "show-files":
                    OnWeb(Arg(1), web => ShowFiles(FindList(web, Arg(2)).RootFolder, ""));
                    return true;
                case "show-navigation":
                    OnWeb(Arg(1), ShowNavigation);
                    return true;
                default:
                    return false;
            }
        }

        private static SPList FindList(SPWeb web, string name) => web.Lists.Cast<SPList>().First(l => l.Title == name || l.RootFolder.Name == name);

        /// <summary>Each link is the next version of the module "Links" of a data model whose one step is AddLinkToList.</summary>
        private static void AddQuickLaunchLink(SPWeb web, string title, string link, double indent, double order)
        {
            var model = new DataModel("QuickLaunchLinks");
            var version = int.Parse((string)web.Properties[model.Name + "Links"] ?? "0");
            model.Module("Links").Upgrade(version, version + 1, title).Do(new AddLinkToList
            {
                QuickLaunchEntity = new QuickLaunchQuickLaunchEntity { Title = title, LinkURL = new SPFieldUrlValue(link), Indent = indent, OrderNumber = order }
            });
            new DataModelConfigurationService().Install(model, "Links", web);
            Console.WriteLine("module Links of data model QuickLaunchLinks: version " + web.Properties[model.Name + "Links"]);
        }

        private static void ShowFiles(SPFolder folder, string indent)
        {
            Console.WriteLine(indent + folder.Url + "/");
            foreach (SPFile file in folder.Files)
                Console.WriteLine(indent + "  " + file.Name + " (item " + file.Item.ID + "): " + System.Text.Encoding.UTF8.GetString(file.OpenBinary()).Trim());
            foreach (SPFolder subFolder in folder.SubFolders)
                ShowFiles(subFolder, indent + "  ");
        }

        private static void ShowNavigation(SPWeb web)
        {
            // The navigation is rendered in a request for the web's page.
            HttpContext.Current = new HttpContext(new HttpRequest("default.aspx", web.Url + "/default.aspx", ""), new HttpResponse(TextWriter.Null));
            var map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "web.config") };
            var section = (SiteMapSection)ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection("system.web/siteMap");
            var provider = (SiteMapProvider)ProvidersHelper.InstantiateProvider(section.Providers[section.DefaultProvider], typeof(SiteMapProvider));
            Console.WriteLine("site-map provider '" + provider.Name + "' (" + provider.GetType().FullName + ")");
            ShowNodes(provider, provider.RootNode, "");
        }

        private static void ShowNodes(SiteMapProvider provider, SiteMapNode node, string indent)
        {
            Console.WriteLine(indent + node.Title + " -> " + node.Url);
            foreach (SiteMapNode child in provider.GetChildNodes(node))
            {
                Console.WriteLine(indent + "  " + child.Title + " -> " + child.Url);
                foreach (SiteMapNode grandChild in child.ChildNodes)
                    Console.WriteLine(indent + "    " + grandChild.Title + " -> " + grandChild.Url);
            }
        }
    }
}
