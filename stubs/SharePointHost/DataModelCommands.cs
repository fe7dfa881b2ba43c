// The example host's data-model commands: install, upgrade and uninstall modules of an example data model (declared
// here with the solution's own upgrade steps, DALTEDOR.SharePointDataModel.UpgradeElements and DALTEDOR.LookupColumn, as the solution's configurators declare theirs), add list
// items through the fields' own controls, show a list, and activate a feature (running its receiver). The model has
// two releases: release 1 makes the lists of module "Contracts"; release 2 adds a column and a lookup to the list of
// module "Regions".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Web.UI;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace SharePointHost
{
    internal static partial class Program
    {
        /// <summary>
        /// Dispatches the data-model commands, and each runs through OnWeb against the web at its
        /// URL. OnWeb runs the action; on failure it prints the exception's Data entries and the
        /// module versions, then rethrows. ExampleDataModel builds the model for a release. Module
        /// Contracts upgrades 0 to 1, and also 1 to 2 when the release is 2 or more. Module Regions
        /// upgrades 0 to 1 in every release.
        /// </summary>
        private const string DataModelHelp =
            "  install-module <url> <module> [release]   install a module of the example data model (modules Contracts, Regions)\n" +
            "  upgrade-modules <url> [release]           upgrade the installed modules to the release (default: the latest, 2)\n" +
            "  uninstall-module <url> <module> [release] uninstall a module\n" +
            "  add-item <url> <list> [field=value ...]    add an item; a field with its own control takes its value through it\n" +
            "  show-list <url> <list>                    show a list's columns and items\n" +
            "  activate-feature <url> <feature folder>   activate a web feature from TEMPLATE/FEATURES/<folder>/Feature.xml (runs its receiver)\n" +
            "  upload-file <url> <library> <file>        put a local file into a document library\n" +
            "  open-page <url> <layouts page> [query] [output file]   open a _layouts page (TEMPLATE/LAYOUTS/<page>), save its response\n";

        private const int LatestRelease = 2;

        private static bool RunDataModel(List<string> words)
        {
            string Arg(int i, string fallback = null) => words.Count > i ? words[i] : fallback ?? throw new ArgumentException(Help);
            switch (words[0])
            {
                case "install-module":
                    OnWeb(Arg(1), web =>
                    {
                        var model = ExampleDataModel(int.Parse(Arg(3, LatestRelease.ToString())));
                        new DataModelConfigurationService().Install(model, Arg(2), web);
                        ShowVersions(model, web);
                    });
                    return true;
                case "upgrade-modules":
                    OnWeb(Arg(1), web =>
                    {
                        var model = ExampleDataModel(int.Parse(Arg(2, LatestRelease.ToString())));
                        new DataModelConfigurationService().Upgrade(model, web);
                        ShowVersions(model, web);
                    });
                    return true;
                case "uninstall-module":
                    OnWeb(Arg(1), web =>
                    {
                        var model = ExampleDataModel(int.Parse(Arg(3, LatestRelease.ToString())));
                        new DataModelConfigurationService().Uninstall(model, Arg(2), web);
                        ShowVersions(model, web);
                    });
                    return true;
                case "add-item":
                    OnWeb(Arg(1), web => AddItem(web, Arg(2), words.Skip(3)));
                    return true;
                case "activate-feature":
                    OnWeb(Arg(1), web => ActivateFeature(web, Arg(2)));
                    return true;
                case "upload-file":
                    OnWeb(Arg(1), web =>
                    {
                        var library = web.Lists.Cast<SPList>().First(l => l.Title == Arg(2) || l.RootFolder.Name == Arg(2));
                        var file = library.RootFolder.Files.Add(System.IO.Path.GetFileName(Arg(3)), System.IO.File.ReadAllBytes(Arg(3)), true);
                        Console.WriteLine("uploaded " + file.Url);
                    });
                    return true;
                case "open-page":
                    OnWeb(Arg(1), web => LayoutsPages.Open(web, Arg(2), Arg(3, ""), Arg(4, "response.bin")));
                    return true;
                case "show-list":
                    OnWeb(Arg(1), web => ShowList(web.Lists.Cast<SPList>().First(l => l.Title == Arg(2) || l.RootFolder.Name == Arg(2))));
                    return true;
                default:
                    return false;
            }
        }

        private static void OnWeb(string url, Action<SPWeb> action)
        {
            using (var site = new SPSite(url))
            using (var web = site.OpenWeb())
            {
                // In SharePoint, SPContext.Current is read-only and comes from the HTTP request.
                // Here it is set to this web, so code that reads the current context during the
                // action finds it.
                SPContext.Current = new SPContext { Web = web };
                try
                {
                    action(web);
                }
                catch (Exception exception)
                {
                    // The engine attaches the failing upgrade's label and any rollback failures to the exception.
                    foreach (System.Collections.DictionaryEntry entry in exception.Data)
                        Console.WriteLine("  " + entry.Key + ": " + (entry.Value is Exception e ? e.Message : entry.Value));
                    ShowVersions(ExampleDataModel(LatestRelease), web);
                    throw;
                }
            }
        }

        private static DataModel ExampleDataModel(int release)
        {
            var model = new DataModel("Example");
            var contracts = model.Module("Contracts");
            contracts.Upgrade(0, 1, "Контрагенты и договоры")
                .Do(new CreateList { InternalName = "Contragents", Title = "Контрагенты", ListTemplateType = SPListTemplateType.GenericList })
                .Do(new AddTextColumnToList { ListInternalName = "Contragents", InternalName = "INN", DisplayName = "ИНН" })
                .Do(new CreateList { InternalName = "Contracts", Title = "Договоры", ListTemplateType = SPListTemplateType.GenericList })
                .Do(new AddLookupColumnWithPicker { ListInternalName = "Contracts", InternalName = "Contragent", DisplayName = "Контрагент", LookupListInternalName = "Contragents", LookupListFieldName = "Title" })
                .Undo(new RemoveList { InternalName = "Contragents" })
                .Undo(new RemoveList { InternalName = "Contracts" });
            if (release >= 2)
                contracts.Upgrade(1, 2, "Сумма и регион договора")
                    .Do(new AddNumberColumnToList { ListInternalName = "Contracts", InternalName = "Amount", DisplayName = "Сумма" })
                    .Do(new AddLookupColumnToList { ListInternalName = "Contracts", InternalName = "Region", DisplayName = "Регион", LookupListInternalName = "Regions", LookupListFieldName = "Title" })
                    .Undo(new RemoveListColumn { ListInternalName = "Contracts", InternalName = "Amount" })
                    .Undo(new RemoveListColumn { ListInternalName = "Contracts", InternalName = "Region" });
            model.Module("Regions").Upgrade(0, 1, "Регионы")
                .Do(new CreateList { InternalName = "Regions", Title = "Регионы", ListTemplateType = SPListTemplateType.GenericList })
                .Undo(new RemoveList { InternalName = "Regions" });
            return model;
        }

        private static void ShowVersions(DataModel model, SPWeb web)
        {
            foreach (var module in model.ModuleDefinitions)
                Console.WriteLine("module " + module.Name + " of data model " + model.Name + ": version " + (web.Properties[model.Name + module.Name] ?? "0"));
            Show(web, "");
        }

        /// <summary>Sets each value as a list form does: through the field's own control where it has one.</summary>
        private static void AddItem(SPWeb web, string listTitle, IEnumerable<string> assignments)
        {
            var list = web.Lists.Cast<SPList>().First(l => l.Title == listTitle || l.RootFolder.Name == listTitle);
            var item = list.AddItem();
            var page = new Page();
            foreach (var assignment in assignments)
            {
                var name = assignment.Substring(0, assignment.IndexOf('='));
                var value = assignment.Substring(name.Length + 1);
                var field = list.Fields.GetField(name);
                var control = field.FieldRenderingControl;
                if (control == null)
                {
                    item[field.InternalName] = value;
                    continue;
                }
                control.ListItem = item;
                control.ControlMode = SPControlMode.New;
                page.Controls.Add(control);
                control.Value = value;
                control.Validate();
                if (!control.IsValid) throw new ArgumentException(name + ": " + control.ErrorMessage);
                item[field.InternalName] = control.Value;
            }
            item.Update();
            Console.WriteLine("added item " + item.ID + " to '" + list.Title + "'");
            ShowList(list);
        }

        /// <summary>Activates the feature on the web as SharePoint does: records it, then runs its receiver's FeatureActivated.</summary>
        private static void ActivateFeature(SPWeb web, string folder)
        {
            var definition = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "FEATURES", folder, "Feature.xml")).Root;
            var features = (string)definition.Attribute("Scope") == "Site" ? web.Site.Features : web.Features;
            // SharePoint's Features.Add provisions the feature's elements and runs
            // FeatureActivated itself. Here the host does those steps after Add, and removes the
            // feature again if any of them throws.
            var feature = features.Add(new Guid((string)definition.Attribute("Id")));
            try
            {
                var featureFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "FEATURES", folder);
                FeatureElements.ProvisionModules(web, featureFolder, definition);
                if (definition.Attribute("ReceiverAssembly") != null)
                {
                    var receiverType = Assembly.Load((string)definition.Attribute("ReceiverAssembly")).GetType((string)definition.Attribute("ReceiverClass"), true);
                    UnityContainers.Ensure(receiverType);
                    var receiver = (SPFeatureReceiver)Activator.CreateInstance(receiverType);
                    receiver.FeatureActivated(new SPFeatureReceiverProperties(feature));
                }
                FeatureElements.BindTemplateReceivers(web, featureFolder, definition);
            }
            catch
            {
                features.Remove(feature.DefinitionId);
                throw;
            }
            Console.WriteLine("activated feature '" + (string)definition.Attribute("Title") + "' (" + feature.DefinitionId + ")");
            Show(web, "");
        }

        private static void ShowList(SPList list)
        {
            var fields = list.Fields.Cast<SPField>().Where(f => !f.Hidden && !f.ReadOnlyField && f.InternalName != "Attachments" && f.InternalName != "FileLeafRef").ToList();
            Console.WriteLine("list '" + list.Title + "' " + list.RootFolder.ServerRelativeUrl + " (id " + list.ID + ")");
            foreach (var field in fields)
                Console.WriteLine("  column " + field.InternalName + " '" + field.Title + "' " + field.TypeAsString + " (" + field.GetType().Name + ")");
            foreach (SPListItem item in list.Items)
                Console.WriteLine("  item " + item.ID + ": " + string.Join("; ", fields.Select(f => f.InternalName + "=" + Shown(f, item[f.InternalName]))));
        }

        private static string Shown(SPField field, object value)
        {
            if (value == null) return "";
            if (field is SPFieldLookup)
            {
                var lookup = new SPFieldLookupValue(value.ToString());
                return lookup.LookupValue + " (id " + lookup.LookupId + ")";
            }
            return value.ToString();
        }
    }
}
