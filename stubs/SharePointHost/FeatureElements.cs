// The example host's part in activating a feature's element manifests (Elements.xml beside Feature.xml), as SharePoint
// provisions them: a Module puts its files into the list or folder at its Url (for the web part gallery _catalogs/wp,
// the file's item gets WebPartTypeName and WebPartAssembly from the .webpart's type, as SharePoint's gallery reads
// them); Receivers bound by ListTemplateId are registered on the web's lists of that template, by ListUrl on that list. Modules are provisioned
// before the feature's receiver runs; template receivers are bound after it, so that lists the receiver makes get them.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint;

namespace SharePointHost
{
    internal static class FeatureElements
    {
        private static readonly XNamespace Sp = "http://schemas.microsoft.com/sharepoint/";

        private static XElement[] Elements(string folder, XElement feature, string name) => feature.Descendants(Sp + "ElementManifest")
            .Select(m => Path.Combine(folder, ((string)m.Attribute("Location")).Replace('\\', Path.DirectorySeparatorChar)))
            .SelectMany(path => XDocument.Load(path).Root.Elements(Sp + name).Select(e => { e.AddAnnotation(Path.GetDirectoryName(path)); return e; }))
            .ToArray();

        internal static void ProvisionModules(SPWeb web, string folder, XElement feature)
        {
            foreach (var module in Elements(folder, feature, "Module"))
            {
                var url = (string)module.Attribute("Url");
                var gallery = url == "_catalogs/wp";
                var target = gallery ? web.Site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog).RootFolder : web.GetFolder(url);
                foreach (var file in module.Elements(Sp + "File"))
                {
                    var content = File.ReadAllBytes(Path.Combine(module.Annotation<string>(), ((string)file.Attribute("Path")).Replace('\\', Path.DirectorySeparatorChar)));
                    var added = target.Files.Add((string)file.Attribute("Url"), content, true);
                    if (!gallery) continue;
                    var type = ((string)XDocument.Load(new MemoryStream(content)).Descendants().First(e => e.Name.LocalName == "type").Attribute("name")).Split(new[] { ',' }, 2);
                    var item = added.Item;
                    item["WebPartTypeName"] = type[0].Trim();
                    item["WebPartAssembly"] = type[1].Trim();
                    item.Update();
                    Console.WriteLine("web part gallery: " + added.Name + " (" + type[0].Trim() + ")");
                }
            }
        }

        internal static void BindTemplateReceivers(SPWeb web, string folder, XElement feature)
        {
            foreach (var receivers in Elements(folder, feature, "Receivers"))
            {
                var template = (int?)receivers.Attribute("ListTemplateId");
                var listUrl = (string)receivers.Attribute("ListUrl");
                foreach (var list in web.Lists.Cast<SPList>().Where(l => listUrl != null ? l.RootFolder.Url == listUrl : (int)l.BaseTemplate == template).ToList())
                    foreach (var receiver in receivers.Elements(Sp + "Receiver"))
                    {
                        var type = (SPEventReceiverType)Enum.Parse(typeof(SPEventReceiverType), (string)receiver.Element(Sp + "Type"));
                        if (list.EventReceivers.Cast<SPEventReceiverDefinition>().Any(d => d.Type == type && d.Class == (string)receiver.Element(Sp + "Class"))) continue;
                        list.EventReceivers.Add(type, (string)receiver.Element(Sp + "Assembly"), (string)receiver.Element(Sp + "Class"));
                        Console.WriteLine("receiver " + type + " " + (string)receiver.Element(Sp + "Class") + " on '" + list.Title + "'");
                    }
            }
        }
    }
}
