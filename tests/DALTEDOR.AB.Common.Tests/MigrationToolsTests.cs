/*
 * Tests the migration tools against a SharePoint site created for each test. They cover reading
 * settings from Settings.xml, building the list inventory and saving it as XML, clearing the items
 * of inventory lists, and rewriting the Manifest.xml and SystemData.xml of exported packages. Each
 * test instance gets its own temporary folder, created in the constructor and removed in Dispose.
 * Tests that need an inventory write one with WriteInventory and pass its path to a service.
 * BaseExportListCollectionService must run before either manifest clear service, because its
 * export packages are what those services rewrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DALTEDOR.AB.Common.Entity;
using DALTEDOR.AB.Common.Service;
using DALTEDOR.AB.Common.SP10.Migration;
using DALTEDOR.AB.Common.SP10.Migration.Service.Impl;
using FinalUpdateSP2010.Common.Service;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace DALTEDOR.AB.Common.Tests
{
    public class MigrationToolsTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no dashes) gives every test instance a folder
        /// name of its own, so tests running side by side do not share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ab-common-" + Guid.NewGuid().ToString("N"));

        public MigrationToolsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive flag matters because the services leave files and export subfolders
            // behind, and deleting a non-empty folder without it throws.
            Directory.Delete(folder, true);
        }

        private static SPSite CreateSite()
        {
            // A unique site URL keeps one test's lists out of another's. Sites.Add takes the URL,
            // title, description, locale 1049, template STS#0 and the owner's login, display name
            // and e-mail.
            var url = "http://localhost/sites/s" + Guid.NewGuid().ToString("N");
            return SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
        }

        private static SPList AddList(SPWeb web, string title, SPListTemplateType type, params string[] itemTitles)
        {
            // Lists.Add returns the new list's ID, and the indexer turns that ID into the SPList.
            var list = web.Lists[web.Lists.Add(title, "", type)];
            // Each title becomes one item, so calling with no titles leaves the list empty.
            foreach (var itemTitle in itemTitles)
            {
                var item = list.AddItem();
                item["Title"] = itemTitle;
                item.Update();
            }
            return list;
        }

        private string WriteInventory(params SPList[] lists)
        {
            // The file name is fixed, so a second call in the same test overwrites the first
            // inventory.
            var path = Path.Combine(folder, "ListInfoCollection.xml");
            // Writes one listInfo element per list, with title and id attributes and the title as
            // text. It has no url or itemCount attributes, unlike the inventory
            // BaseListInfoToXmlService writes, so the services must accept inventories without
            // them.
            new XElement("listInfoCollection", lists.Select(l => new XElement("listInfo", new XAttribute("title", l.Title), new XAttribute("id", l.ID), l.Title))).Save(path);
            return path;
        }

        /// <summary>The test host is no console program of the tools: the settings lie beside the test assembly.</summary>
        private class SettingsBesideTests : BaseSettingService
        {
            protected override string CreateSettingFileFullPath() => Path.Combine(Path.GetDirectoryName(typeof(MigrationToolsTests).Assembly.Location), "Settings.xml");
        }

        [Fact]
        public void SettingsAreReadFromSettingsXml()
        {
            // The expected values below must match the Settings.xml that lies beside the test
            // assembly, so changing either one breaks this test.
            var settings = new SettingsBesideTests();

            Assert.Equal("http://localhost/sites/source", settings.SourceWebUrl);
            Assert.Equal("http://localhost/sites/destination", settings.DestinationWebUrl);
            Assert.Equal("ListInfoCollection.xml", settings.ListInfoCollectionFile);
            Assert.Equal("export", settings.RootExportFolder);
            Assert.Equal("/tmp/daltedor-export", settings.RootImportFolder);
            Assert.Equal(new DateTime(2012, 1, 1), settings.MigrateDate);
        }

        [Fact]
        public void ListInventoryHoldsVisibleListsChangedSinceTheMigrateDate()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                // Only this list should reach the inventory. The empty list and the hidden list
                // below, which does hold an item, must both be left out.
                var requests = AddList(web, "Заявки", SPListTemplateType.GenericList, "Первая", "Вторая");
                AddList(web, "Пустой", SPListTemplateType.GenericList);
                AddList(web, "Служебный", SPListTemplateType.GenericList, "Скрытая").Hidden = true;
                var path = Path.Combine(folder, "inventory.xml");

                // The site URL and the migrate date are the only inputs; the result is then
                // written out as XML.
                var infos = new BaseGetListInfoService().Process(site.Url, new DateTime(2012, 1, 1));
                // Writing twice to the same path checks that the second save replaces the file
                // rather than appending, so a single listInfo element remains.
                new BaseListInfoToXmlService().Process(infos, path);
                new BaseListInfoToXmlService().Process(infos, path);

                var root = XDocument.Load(path).Root;
                Assert.Equal("listInfoCollection", root.Name.LocalName);
                var info = Assert.Single(root.Elements("listInfo"));
                Assert.Equal("Заявки", info.Value);
                Assert.Equal(requests.ID.ToString(), (string)info.Attribute("id"));
                // The url attribute is the list's web-relative URL, Lists/ followed by the title.
                Assert.Equal("Lists/Заявки", (string)info.Attribute("url"));
                // itemCount is stored as text: two items give "2".
                Assert.Equal("2", (string)info.Attribute("itemCount"));
            }
        }

        [Fact]
        public void ListInventoryIsSavedForAListWithoutUrl()
        {
            var path = Path.Combine(folder, "inventory.xml");
            var id = Guid.NewGuid().ToString();

            // The ListInfo leaves url unset, so the writer has to save an entry that lacks it.
            new BaseListInfoToXmlService().Process(new List<ListInfo> { new ListInfo { title = "Заявки", id = id, itemCount = "2" } }, path);

            var info = Assert.Single(XDocument.Load(path).Root.Elements("listInfo"));
            Assert.Equal("Заявки", info.Value);
            Assert.Equal(id, (string)info.Attribute("id"));
        }

        [Fact]
        public void ListClearDeletesEveryItemOfTheInventoryLists()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var requests = AddList(web, "Заявки", SPListTemplateType.GenericList, "Первая", "Вторая");
                // Adds a folder item to the root folder and then an item inside that folder, so
                // the clear must also remove nested items and the folder itself.
                var archive = requests.Items.Add(requests.RootFolder.ServerRelativeUrl, SPFileSystemObjectType.Folder, "Архив");
                archive.Update();
                requests.Items.Add(archive.Folder.ServerRelativeUrl, SPFileSystemObjectType.File, "В архиве").Update();
                // A document library holding one file checks that files are counted and deleted as
                // items.
                var documents = AddList(web, "Документы", SPListTemplateType.DocumentLibrary);
                documents.RootFolder.Files.Add("Договор.docx", Encoding.UTF8.GetBytes("договор"));
                // This list is not in the inventory, so its one item must survive the clear.
                var news = AddList(web, "Новости", SPListTemplateType.GenericList, "Новость");

                new BaseFUListClearService().Process(WriteInventory(requests, documents), site.Url, false);

                // An ItemCount of zero here means the two plain items, the folder and the item
                // inside the folder are all gone.
                Assert.Equal(0, web.Lists[requests.ID].ItemCount);
                Assert.Equal(0, web.Lists[documents.ID].ItemCount);
                Assert.Equal(1, web.Lists[news.ID].ItemCount);
            }
        }

        [Fact]
        public void DataClearLeavesOnlyTheListsOfAnExportPackage()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var requests = AddList(web, "Заявки", SPListTemplateType.GenericList, "Первая", "Вторая");
                var documents = AddList(web, "Документы", SPListTemplateType.DocumentLibrary);
                documents.RootFolder.Files.Add("Договор.docx", Encoding.UTF8.GetBytes("договор"));
                var export = Path.Combine(folder, "export");

                // The export writes one package subfolder under export for each inventory list,
                // which gives the two packages counted below.
                new BaseExportListCollectionService().Process(site.Url, export, WriteInventory(requests, documents));
                new BaseExportManifestDataClearService().Process(export);

                // Sorting by path fixes the order, so the ObjectType sequence can be compared with
                // a fixed array.
                var packages = Directory.GetDirectories(export).OrderBy(d => d).ToList();
                Assert.Equal(2, packages.Count);
                // Joins each manifest's top-level ObjectType values with commas. Because the
                // expected strings contain no comma, every package must be left with exactly one
                // element, the list or library itself.
                var objectTypes = packages.Select(p => string.Join(",", XDocument.Load(Path.Combine(p, "Manifest.xml")).Root.Elements().Select(e => (string)e.Attribute("ObjectType"))));
                Assert.Equal(new[] { "SPDocumentLibrary", "SPList" }, objectTypes);
                foreach (var package in packages)
                {
                    // SchemaVersion is matched by local name, which ignores whatever XML namespace
                    // the file uses.
                    var schema = XDocument.Load(Path.Combine(package, "SystemData.xml")).Root.Descendants().Single(e => e.Name.LocalName == "SchemaVersion");
                    Assert.Equal("14.0.0.0", (string)schema.Attribute("Version"));
                    Assert.Equal("14.0.4762.1000", (string)schema.Attribute("Build"));
                }
            }
        }

        [Fact]
        public void MetadataClearRemovesTheListsOfAnExportPackage()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var documents = AddList(web, "Документы", SPListTemplateType.DocumentLibrary);
                documents.RootFolder.Files.Add("Договор.docx", Encoding.UTF8.GetBytes("договор"));
                var export = Path.Combine(folder, "export");
                new BaseExportListCollectionService().Process(site.Url, export, WriteInventory(documents));

                // The metadata clear is the reverse of the data clear: the manifest keeps the file
                // and item objects and drops the library object.
                new BaseExportManifestMetadataClearService().Process(export);

                var manifest = XDocument.Load(Path.Combine(Directory.GetDirectories(export).Single(), "Manifest.xml")).Root.Elements().ToList();
                Assert.Equal(new[] { "SPFile", "SPListItem" }, manifest.Select(e => (string)e.Attribute("ObjectType")));
            }
        }

        [Fact]
        public void MetadataClearFindsThePackagesUnderARelativeRootFolder()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var documents = AddList(web, "Документы", SPListTemplateType.DocumentLibrary);
                documents.RootFolder.Files.Add("Договор.docx", Encoding.UTF8.GetBytes("договор"));
                var export = Path.Combine(folder, "export");
                new BaseExportListCollectionService().Process(site.Url, export, WriteInventory(documents));

                // The relative root "export" is resolved against the current directory, so the
                // test points that directory at its own folder.
                var current = Environment.CurrentDirectory;
                Environment.CurrentDirectory = folder;
                try
                {
                    new BaseExportManifestMetadataClearService().Process("export");
                }
                finally
                {
                    // Restoring in finally means a failing Process call does not leave the
                    // process-wide current directory changed for the tests that follow.
                    Environment.CurrentDirectory = current;
                }

                var package = Directory.GetDirectories(export).Single();
                Assert.Equal(new[] { "SPFile", "SPListItem" }, XDocument.Load(Path.Combine(package, "Manifest.xml")).Root.Elements().Select(e => (string)e.Attribute("ObjectType")));
                var schema = XDocument.Load(Path.Combine(package, "SystemData.xml")).Root.Descendants().Single(e => e.Name.LocalName == "SchemaVersion");
                Assert.Equal("14.0.0.0", (string)schema.Attribute("Version"));
            }
        }

        [Fact]
        public void MetadataClearSetsTheSchemaVersionWhereAnAttributeIsMissing()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var requests = AddList(web, "Заявки", SPListTemplateType.GenericList, "Первая");
                var export = Path.Combine(folder, "export");
                new BaseExportListCollectionService().Process(site.Url, export, WriteInventory(requests));
                var systemDataPath = Path.Combine(Directory.GetDirectories(export).Single(), "SystemData.xml");
                var systemData = XDocument.Load(systemDataPath);
                // Removing DatabaseVersion reproduces a SystemData.xml that lacks the attribute.
                // The clear service must then add it back, alongside Version and Build.
                systemData.Root.Descendants().Single(e => e.Name.LocalName == "SchemaVersion").Attribute("DatabaseVersion").Remove();
                systemData.Save(systemDataPath);

                new BaseExportManifestMetadataClearService().Process(export);

                var schema = XDocument.Load(systemDataPath).Root.Descendants().Single(e => e.Name.LocalName == "SchemaVersion");
                // All three attributes are compared at once, so a missing attribute shows up as a
                // null in the actual sequence.
                Assert.Equal(new[] { "14.0.0.0", "14.0.4762.1000", "1430072" },
                    new[] { "Version", "Build", "DatabaseVersion" }.Select(a => (string)schema.Attribute(a)));
            }
        }
    }
}
