// Stand-in for Microsoft.SharePoint.Deployment (the content migration API): SPExport writes the chosen lists,
// list items and files of the in-memory farm as an uncompressed package (Manifest.xml, SystemData.xml and
// one .dat file per file content) into FileLocation; SPImport reads such a package back into the web at
// WebUrl. Lists travel with their items, folders and files (values, properties, web parts), not with their
// fields, views or permissions; a file of a list carries a Properties element, one with web parts a WebParts element.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SharePointStandIn;

namespace Microsoft.SharePoint.Deployment
{
    /// <summary>
    /// Content migration over the in-memory farm, written as an uncompressed package. SPExport
    /// gathers one SPObject element per list, list item and file, writes each file's bytes as a
    /// numbered .dat file, and then writes Manifest.xml and SystemData.xml. SPImport walks
    /// Manifest.xml in document order. Lists must come before their items. A list file's element
    /// must come before the item at the same URL, because ImportFile only holds it in the files map
    /// for ImportItem to apply. Object identity is kept only when RetainObjectIdentity is set;
    /// otherwise lists match by root folder URL and items by folder and name.
    /// </summary>
    public enum SPDeploymentObjectType { Invalid = 0, Site = 1, Web = 2, List = 3, ListItem = 4, Folder = 5, File = 6 }

    public enum SPExportMethodType { ExportAll = 0, ExportChanges = 1 }

    public enum SPIncludeSecurity { None = 0, WssOnly = 1, All = 2 }

    public enum SPIncludeVersions { LastMajor = 1, CurrentVersion = 2, LastMajorAndMinor = 3, All = 4 }

    public enum SPImportUserInfoDateTimeOption { ImportAll = 1, ReplaceWithCurrentUser = 2 }

    public class SPDeploymentSettings
    {
        public string SiteUrl { get; set; }
        public string FileLocation { get; set; }
        /// <summary>
        /// The default is true, as in SharePoint, but Run throws here whenever it is set, while
        /// SharePoint writes a compressed .cmp package. Callers must set it to false.
        /// </summary>
        public bool FileCompression { get; set; } = true;
        public bool CommandLineVerbose { get; set; }
        public string LogFilePath { get; set; }
        /// <summary>
        /// Never read here, so no users or permissions travel with the package, unlike SharePoint,
        /// where WssOnly or All export them.
        /// </summary>
        public SPIncludeSecurity IncludeSecurity { get; set; } = SPIncludeSecurity.None;

        internal void Log(string message)
        {
            if (CommandLineVerbose) Console.WriteLine(message);
            if (!string.IsNullOrEmpty(LogFilePath)) File.AppendAllText(LogFilePath, "[" + DateTime.Now.ToString("s") + "] " + message + Environment.NewLine);
        }
    }

    public class SPExportSettings : SPDeploymentSettings
    {
        /// <summary>
        /// Stored but ignored: Run always exports everything in ExportObjects, while SharePoint's
        /// ExportChanges exports only what changed since a change token. IncludeVersions and
        /// ExcludeDependencies are ignored here too.
        /// </summary>
        public SPExportMethodType ExportMethod { get; set; }
        public bool OverwriteExistingDataFile { get; set; }
        public SPIncludeVersions IncludeVersions { get; set; } = SPIncludeVersions.LastMajor;
        public bool ExcludeDependencies { get; set; }
        public SPExportObjectCollection ExportObjects { get; } = new SPExportObjectCollection();
    }

    public class SPImportSettings : SPDeploymentSettings
    {
        public string WebUrl { get; set; }
        public bool RetainObjectIdentity { get; set; }
        /// <summary>
        /// Never read by Run, so authors and dates are simply the imported Fields values, unlike
        /// SharePoint, which applies this option.
        /// </summary>
        public SPImportUserInfoDateTimeOption UserInfoDateTime { get; set; } = SPImportUserInfoDateTimeOption.ReplaceWithCurrentUser;
    }

    public class SPExportObject
    {
        public SPDeploymentObjectType Type { get; set; }
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
    }

    public class SPExportObjectCollection : List<SPExportObject>
    {
    }

    internal static class Package
    {
        internal static readonly XNamespace Manifest = "urn:deployment-manifest-schema";
        internal static readonly XNamespace SystemData = "urn:deployment-systemdata-schema";
        internal const string ManifestFile = "Manifest.xml";
        internal const string SystemDataFile = "SystemData.xml";

        internal static IEnumerable<SPWeb> AllWebs(SPWeb web) => new[] { web }.Concat(web.Webs.Cast<SPWeb>().SelectMany(AllWebs));

        internal static string ToText(object value) => value is DateTime date ? date.ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);

        internal static object FromText(string text, string typeName)
        {
            var type = Type.GetType(typeName) ?? typeof(string);
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public class SPExport : IDisposable
    {
        private readonly List<XElement> objects = new List<XElement>();
        private int fileCount;

        public SPExport(SPExportSettings settings)
        {
            Settings = settings;
        }

        public SPExportSettings Settings { get; }

        public void Dispose()
        {
        }

        public void Run()
        {
            if (Settings.FileCompression) throw new NotSupportedException("The stand-in writes uncompressed packages only.");
            Directory.CreateDirectory(Settings.FileLocation);
            var manifestPath = Path.Combine(Settings.FileLocation, Package.ManifestFile);
            if (File.Exists(manifestPath) && !Settings.OverwriteExistingDataFile)
                throw new SPException("The file " + manifestPath + " already exists.");
            Settings.Log("Export started for " + Settings.SiteUrl + ".");
            using (var site = new SPSite(Settings.SiteUrl))
            {
                var webs = Package.AllWebs(site.RootWeb).ToList();
                foreach (var exportObject in Settings.ExportObjects) Export(webs, exportObject);
            }
            new XDocument(new XElement(Package.Manifest + "SPObjects", objects)).Save(manifestPath);
            // These version attributes are fixed values here, while SharePoint writes the versions
            // of the farm that exported the package.
            new XDocument(new XElement(Package.SystemData + "SystemData",
                new XElement(Package.SystemData + "SchemaVersion", new XAttribute("Version", "15.0.0.0"), new XAttribute("Build", "15.0.4569.1000"), new XAttribute("DatabaseVersion", "15000"), new XAttribute("SiteVersion", "15")),
                new XElement(Package.SystemData + "ManifestFiles", new XElement(Package.SystemData + "ManifestFile", new XAttribute("Name", Package.ManifestFile)))))
                .Save(Path.Combine(Settings.FileLocation, Package.SystemDataFile));
            Settings.Log("Export completed: " + objects.Count + " objects.");
        }

        private void Export(List<SPWeb> webs, SPExportObject exportObject)
        {
            switch (exportObject.Type)
            {
                case SPDeploymentObjectType.List:
                    var list = webs.SelectMany(w => w.Lists.Cast<SPList>()).FirstOrDefault(l => l.ID == exportObject.Id)
                        ?? throw new SPException("The list " + exportObject.Id + " was not found.");
                    AddList(list);
                    foreach (var item in list.Data.Items.OrderBy(i => i.Path.Count(c => c == '/')).ToList()) AddItem(list, item);
                    break;
                case SPDeploymentObjectType.ListItem:
                    var owner = webs.SelectMany(w => w.Lists.Cast<SPList>()).FirstOrDefault(l => l.ID == exportObject.ParentId)
                        ?? throw new SPException("The list " + exportObject.ParentId + " was not found.");
                    AddItem(owner, owner.Data.Items.FirstOrDefault(i => i.UniqueId == exportObject.Id) ?? throw new SPException("The list item " + exportObject.Id + " was not found."));
                    break;
                case SPDeploymentObjectType.File:
                    foreach (var web in webs)
                    {
                        var file = web.Data.Files.FirstOrDefault(f => f.UniqueId == exportObject.Id);
                        if (file != null) { AddFile(web, null, file, file.Name); return; }
                        var library = web.Lists.Cast<SPList>().FirstOrDefault(l => l.Data.Items.Any(i => i.UniqueId == exportObject.Id));
                        if (library != null) { AddItem(library, library.Data.Items.First(i => i.UniqueId == exportObject.Id)); return; }
                    }
                    throw new SPException("The file " + exportObject.Id + " was not found.");
                default:
                    // Site, Web and Folder objects throw here, unlike SharePoint, which exports
                    // them with their contents.
                    throw new NotSupportedException("The stand-in exports lists, list items and files, not " + exportObject.Type + ".");
            }
        }

        private XElement SPObject(string objectType, Guid id, Guid parentId, SPWeb web, string url, XElement content)
            => new XElement(Package.Manifest + "SPObject", new XAttribute("Id", id), new XAttribute("ObjectType", objectType), new XAttribute("ParentId", parentId),
                new XAttribute("ParentWebId", web.ID), new XAttribute("ParentWebUrl", web.ServerRelativeUrl), new XAttribute("Url", Urls.Combine(web.ServerRelativeUrl, url)), content);

        private void AddList(SPList list)
        {
            objects.Add(SPObject(list.BaseType == SPBaseType.DocumentLibrary ? "SPDocumentLibrary" : "SPList", list.ID, list.ParentWeb.ID, list.ParentWeb, list.Data.Url,
                new XElement(Package.Manifest + "List", new XAttribute("Id", list.ID), new XAttribute("Title", list.Title), new XAttribute("Description", list.Description ?? ""),
                    new XAttribute("RootFolderUrl", list.Data.Url), new XAttribute("BaseTemplate", list.Data.BaseTemplate))));
        }

        private void AddItem(SPList list, ItemData item)
        {
            var url = Urls.Combine(list.Data.Url, item.Path);
            if (item.Content != null) AddFile(list.ParentWeb, list, item, url);
            objects.Add(SPObject("SPListItem", item.UniqueId, list.ID, list.ParentWeb, url,
                new XElement(Package.Manifest + "ListItem", new XAttribute("Id", item.UniqueId), new XAttribute("IntId", item.Id), new XAttribute("Name", item.Name),
                    new XAttribute("DirName", item.FolderPath), new XAttribute("FSObjType", item.FileSystemObjectType),
                    new XElement(Package.Manifest + "Fields", item.Values.Where(v => v.Value != null).Select(v => new XElement(Package.Manifest + "Field",
                        new XAttribute("Name", v.Key), new XAttribute("Value", Package.ToText(v.Value)), new XAttribute("Type", v.Value.GetType().FullName)))))));
        }

        private void AddFile(SPWeb web, SPList list, ItemData file, string url)
        {
            var dataFile = (++fileCount).ToString("D8") + ".dat";
            File.WriteAllBytes(Path.Combine(Settings.FileLocation, dataFile), file.Content ?? new byte[0]);
            var element = new XElement(Package.Manifest + "File", new XAttribute("Url", url), new XAttribute("Id", file.UniqueId), new XAttribute("Name", url.Substring(url.LastIndexOf('/') + 1)),
                new XAttribute("FileValue", dataFile));
            if (list != null || file.Properties.Count > 0)
                element.Add(new XElement(Package.Manifest + "Properties", file.Properties.Select(p => new XElement(Package.Manifest + "Property", new XAttribute("Name", p.Key), new XAttribute("Value", p.Value ?? "")))));
            if (file.WebParts.Count > 0)
                element.Add(new XElement(Package.Manifest + "WebParts", file.WebParts.Select(p => new XElement(Package.Manifest + "WebPart", new XAttribute("Id", p.Id), new XAttribute("Type", p.Type ?? ""),
                    new XAttribute("ZoneId", p.ZoneId ?? ""), new XAttribute("ZoneIndex", p.ZoneIndex), p.Properties.Select(q => new XElement(Package.Manifest + "Property", new XAttribute("Name", q.Key), new XAttribute("Value", q.Value ?? "")))))));
            objects.Add(SPObject("SPFile", file.UniqueId, list?.ID ?? web.ID, web, url, element));
        }
    }

    public class SPImport
    {
        private readonly Dictionary<Guid, SPList> lists = new Dictionary<Guid, SPList>();
        private readonly Dictionary<string, XElement> files = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);

        public SPImport(SPImportSettings settings)
        {
            Settings = settings;
        }

        public SPImportSettings Settings { get; }

        public void Run()
        {
            if (Settings.FileCompression) throw new NotSupportedException("The stand-in reads uncompressed packages only.");
            var manifest = XDocument.Load(Path.Combine(Settings.FileLocation, Package.ManifestFile));
            Settings.Log("Import started into " + Settings.WebUrl + ".");
            var count = 0;
            using (var site = new SPSite(Settings.WebUrl ?? Settings.SiteUrl))
            using (var web = site.OpenWeb())
            {
                foreach (var spObject in manifest.Root.Elements(Package.Manifest + "SPObject"))
                {
                    var content = spObject.Elements().Single();
                    var objectType = (string)spObject.Attribute("ObjectType");
                    if (objectType == "SPList" || objectType == "SPDocumentLibrary") ImportList(web, content);
                    else if (objectType == "SPListItem") ImportItem(web, spObject, content);
                    else if (objectType == "SPFile") ImportFile(web, spObject, content);
                    else continue;
                    count++;
                }
            }
            Settings.Log("Import completed: " + count + " objects.");
        }

        private void ImportList(SPWeb web, XElement list)
        {
            var id = (Guid)list.Attribute("Id");
            var url = (string)list.Attribute("RootFolderUrl");
            var data = web.Data.Lists.FirstOrDefault(l => Settings.RetainObjectIdentity ? l.Id == id : string.Equals(l.Url, url, StringComparison.OrdinalIgnoreCase));
            if (data == null)
            {
                data = new ListData { Id = Settings.RetainObjectIdentity ? id : Guid.NewGuid(), Url = url, BaseTemplate = (int)list.Attribute("BaseTemplate") };
                web.Data.Lists.Add(data);
            }
            data.Title = (string)list.Attribute("Title");
            data.Description = (string)list.Attribute("Description");
            lists[id] = web.Lists.SPListFactory(data);
        }

        private SPList ParentList(SPWeb web, Guid listId)
        {
            if (!lists.TryGetValue(listId, out var list))
                lists[listId] = list = web.Lists[listId];
            return list;
        }

        private void ImportItem(SPWeb web, XElement spObject, XElement item)
        {
            var list = ParentList(web, (Guid)spObject.Attribute("ParentId"));
            var uniqueId = (Guid)item.Attribute("Id");
            var folderPath = (string)item.Attribute("DirName");
            var name = (string)item.Attribute("Name");
            var data = list.Data.Items.FirstOrDefault(i => Settings.RetainObjectIdentity ? i.UniqueId == uniqueId : i.FolderPath == folderPath && i.Name == name);
            if (data == null)
            {
                var intId = (int)item.Attribute("IntId");
                var keepId = Settings.RetainObjectIdentity && list.Data.Items.All(i => i.Id != intId);
                data = new ItemData { Id = keepId ? intId : list.Data.NextItemId, UniqueId = Settings.RetainObjectIdentity ? uniqueId : Guid.NewGuid(), FolderPath = folderPath, Name = name };
                list.Data.NextItemId = Math.Max(list.Data.NextItemId, data.Id + 1);
                list.Data.Items.Add(data);
            }
            data.FileSystemObjectType = (int)item.Attribute("FSObjType");
            data.Values = item.Elements(Package.Manifest + "Fields").Elements().ToDictionary(f => (string)f.Attribute("Name"), f => Package.FromText((string)f.Attribute("Value"), (string)f.Attribute("Type")));
            if (files.TryGetValue(Urls.Combine(list.Data.Url, data.Path), out var file)) SetFile(data, file);
        }

        private void ImportFile(SPWeb web, XElement spObject, XElement file)
        {
            var url = (string)file.Attribute("Url");
            if (lists.ContainsKey((Guid)spObject.Attribute("ParentId")) || web.Data.Lists.Any(l => l.Id == (Guid)spObject.Attribute("ParentId")))
            {
                files[url] = file;
                return;
            }
            var data = web.Data.Files.FirstOrDefault(f => string.Equals(f.Name, url, StringComparison.OrdinalIgnoreCase));
            if (data == null) web.Data.Files.Add(data = new ItemData { UniqueId = Settings.RetainObjectIdentity ? (Guid)file.Attribute("Id") : Guid.NewGuid(), Name = url });
            SetFile(data, file);
        }

        private void SetFile(ItemData data, XElement file)
        {
            data.Content = File.ReadAllBytes(Path.Combine(Settings.FileLocation, (string)file.Attribute("FileValue")));
            data.Properties.Clear();
            foreach (var property in file.Elements(Package.Manifest + "Properties").Elements()) data.Properties[(string)property.Attribute("Name")] = (string)property.Attribute("Value");
            data.WebParts.Clear();
            foreach (var part in file.Elements(Package.Manifest + "WebParts").Elements())
                data.WebParts.Add(new WebPartData
                {
                    Id = (Guid)part.Attribute("Id"), Type = (string)part.Attribute("Type"), ZoneId = (string)part.Attribute("ZoneId"), ZoneIndex = (int)part.Attribute("ZoneIndex"),
                    Properties = part.Elements().ToDictionary(p => (string)p.Attribute("Name"), p => (string)p.Attribute("Value"))
                });
        }
    }
}
