/*
 * Tests list synchronisation against an in-memory SharePoint farm. Each test builds a new site
 * with CreateWeb, adds target items and one settings item through AddSetting, then runs
 * SyncManager with a reader chosen for the source: a file, a URL or the sync library. Setting
 * reads that settings item back through FromSPListSettingsReader, so the reader receives the
 * configuration as the module stores it. Rows flattens the target list into sorted
 * Title|Phone|Department strings, and History returns the sync history items. PageTests reuses
 * CreateWeb, AddSetting, Rows and Xml.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using DALTEDOR.XMLLoading.BL;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using XMLLoading.Features.XMLLoading;

namespace DALTEDOR.XMLLoading.Tests
{
    public class SyncTests
    {
        // A site with the feature activated and a target list "Employees" (Title, Phone, Department).
        internal static SPWeb CreateWeb()
        {
            // A new GUID in the URL gives each call its own site, so tests share no lists.
            var url = "http://intranet.test/sites/xml" + Guid.NewGuid().ToString("N");
            var site = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
            var web = site.RootWeb;
            // Code that reads SPContext.Current while the test runs sees this web.
            SPContext.Current = new SPContext { Web = web };
            var feature = web.Features.Add(new Guid("7433cc4c-0ffa-4be5-be35-c76fde79a697"));
            // The feature is added and its receiver's FeatureActivated is called directly. That is
            // the only step here that can create the Lists_Sync, Fields_Sync and
            // Lists_Sync_History lists and the Files_Sync_Library folder the helpers look up.
            new XMLLoadingEventReceiver().FeatureActivated(new SPFeatureReceiverProperties(feature));
            // Lists.Add returns the new list's id, which then indexes the collection.
            var employees = web.Lists[web.Lists.Add("Employees", "", SPListTemplateType.GenericList)];
            employees.Fields.Add("Phone", SPFieldType.Text, false);
            employees.Fields.Add("Department", SPFieldType.Text, false);
            return web;
        }

        // A settings item of Lists_Sync with its field settings in Fields_Sync: Title is the key.
        internal static int AddSetting(SPWeb web, string path, string format, string selector, bool fromLibrary = false, bool deleteFromList = true, bool filterByDepartment = false)
        {
            // Lists are found by root folder name, not by title.
            var settings = web.Lists.Cast<SPList>().First(l => l.RootFolder.Name == "Lists_Sync");
            var item = settings.AddItem();
            // The title ends in the format, e.g. "xml"; the upload page test searches the HTML for
            // this title.
            item["Title"] = "Сотрудники из " + format;
            item["List_Internal_Name"] = "Employees";
            // Depending on the reader the test uses, File_Path holds a disk path, a URL or a file
            // name in the sync library.
            item["File_Path"] = path;
            item["File_Format"] = format;
            item["Selector"] = selector;
            item["Load_File_From_Library"] = fromLibrary;
            item["DeleteFromList"] = deleteFromList;
            item.Update();
            var fields = web.Lists.Cast<SPList>().First(l => l.RootFolder.Name == "Fields_Sync");
            // One field setting per column. Its selector is the column name in lower case, e.g.
            // Phone reads phone.
            foreach (var name in new[] { "Title", "Phone", "Department" })
            {
                var field = fields.AddItem();
                // The lookup ties the field setting to the settings item saved above; item.ID is
                // known only after Update.
                field["List_Settings_ID"] = new SPFieldLookupValue(item.ID, (string)item["Title"]);
                field["Field_Internal_Name_In_List"] = name;
                field["Selector"] = name.ToLowerInvariant();
                // Title is the only key, so existing items are matched by Title.
                field["Is_Key_Field"] = name == "Title";
                // Department becomes a filter field only when the caller asks for it.
                field["Is_Filter_Field"] = filterByDepartment && name == "Department";
                field.Update();
            }
            // The settings item's id, which callers use to change the setting afterwards.
            return item.ID;
        }

        internal static SPList Employees(SPWeb web) => web.Lists["Employees"];

        internal static void AddEmployee(SPWeb web, string title, string phone, string department)
        {
            var item = Employees(web).AddItem();
            item["Title"] = title;
            item["Phone"] = phone;
            item["Department"] = department;
            item.Update();
        }

        /// <summary>
        /// Sorted so that comparisons do not depend on list order. A null field turns into empty
        /// text, e.g. an item with no department gives "Title|300|".
        /// </summary>
        internal static string[] Rows(SPWeb web) => Employees(web).Items.Cast<SPListItem>()
            .Select(i => i["Title"] + "|" + i["Phone"] + "|" + i["Department"]).OrderBy(r => r).ToArray();

        internal static SPListItem[] History(SPWeb web) => web.Lists.Cast<SPList>().First(l => l.RootFolder.Name == "Lists_Sync_History").Items.Cast<SPListItem>().ToArray();

        /// <summary>
        /// Two person elements whose title, phone and department attributes the lower-case
        /// selectors read; the setting's selector "person" picks them.
        /// </summary>
        internal const string Xml = "<staff><person title='Иванов' phone='101' department='IT'/><person title='Петров' phone='202' department='IT'/></staff>";

        private static string TempFile(string content, string extension)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, content);
            return path;
        }

        private static void Synchronize(SPWeb web, IDataReader reader)
        {
            // One synchronisation of Employees with the given reader, recording its counts through
            // SPHistoryWriter on this web.
            new SyncManager().ExecuteSynchronization(reader, web.Site, web, Employees(web), null, new SPHistoryWriter(web));
        }

        /// <summary>
        /// Single requires exactly one setting for Employees, so each test adds only one.
        /// </summary>
        private static ListSyncSetting Setting(SPWeb web) => new FromSPListSettingsReader(web.Url, "Employees").ReadSettings().Single();

        [Fact]
        public void XmlFile_MatchesByKey_AddsUpdatesDeletes_AndWritesTheHistory()
        {
            var web = CreateWeb();
            AddEmployee(web, "Иванов", "100", "IT");
            // One existing employee is in the file with another phone, the other is missing from
            // it, and the file brings one more. The expected counts are therefore one create, one
            // update and one delete.
            AddEmployee(web, "Сидоров", "300", "HR");
            AddSetting(web, TempFile(Xml, ".xml"), "xml", "person");

            Synchronize(web, new FileReader(Setting(web)));

            Assert.Equal(new[] { "Иванов|101|IT", "Петров|202|IT" }, Rows(web));
            var history = History(web).Single();
            Assert.Equal("Сотрудники из xml", history["List_Settings_DataSource"]);
            // Convert.ToString makes the check independent of the numeric type the history fields
            // hold.
            Assert.Equal(new object[] { "1", "1", "1" }, new[] { history["Num_Create_Entries"], history["Num_Update_Entries"], history["Num_Delete_Entries"] }.Select(Convert.ToString).ToArray());
        }
    
        [Fact]
        public void CsvFile_IsReadByItsHeaderColumns()
        {
            var web = CreateWeb();
            // A UTF-8 byte-order mark, semicolon separators and columns ordered unlike the field
            // settings, so values must be mapped by header name. The selector is null for CSV.
            AddSetting(web, TempFile("\uFEFFPhone;Title;Department\r\n101;Иванов;IT\r\n", ".csv"), "csv", null);

            Synchronize(web, new FileReader(Setting(web)));

            Assert.Equal(new[] { "Иванов|101|IT" }, Rows(web));
        }

        [Fact]
        public void CsvFile_WithATrailingSeparatorOnEachLine_IsRead()
        {
            var web = CreateWeb();
            // Each line ends with a separator, which gives an empty last column that the reader
            // must tolerate.
            AddSetting(web, TempFile("\uFEFFPhone;Title;Department;\r\n101;Иванов;IT;\r\n", ".csv"), "csv", null);

            Synchronize(web, new FileReader(Setting(web)));

            Assert.Equal(new[] { "Иванов|101|IT" }, Rows(web));
        }

        [Fact]
        public void JsonFile_IsReadThroughTheSelector()
        {
            var web = CreateWeb();
            // The //staff selector picks the array whose objects carry the field names as
            // properties.
            AddSetting(web, TempFile("{\"staff\":[{\"Title\":\"Иванов\",\"Phone\":\"101\",\"Department\":\"IT\"},{\"Title\":\"Петров\",\"Phone\":\"202\",\"Department\":\"IT\"}]}", ".json"), "json", "//staff");

            Synchronize(web, new FileReader(Setting(web)));

            Assert.Equal(new[] { "Иванов|101|IT", "Петров|202|IT" }, Rows(web));
        }

        [Theory]
        [InlineData("xml", "person", Xml)]
        [InlineData("csv", null, "\uFEFFTitle;Phone;Department\r\nИванов;101;IT\r\nПетров;202;IT\r\n")]
        public void WebAddress_IsReadOverHttp(string format, string selector, string content)
        {
            var web = CreateWeb();
            var listener = new HttpListener();
            // The listener takes a port found free just before, on loopback only.
            var prefix = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            // GetContext blocks until the reader connects, so serving runs on a background task.
            // It answers one request only.
            var serve = Task.Run(() =>
            {
                var context = listener.GetContext();
                var body = Encoding.UTF8.GetBytes(content);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            // The setting's path is the listener's URL, e.g. prefix + "staff.xml".
            AddSetting(web, prefix + "staff." + format, format, selector);

            Synchronize(web, new WebReader(Setting(web)));
            // Waiting rethrows any error from the serving task before the listener is stopped.
            serve.Wait();
            listener.Stop();

            Assert.Equal(new[] { "Иванов|101|IT", "Петров|202|IT" }, Rows(web));
        }

        [Fact]
        public void LibraryFile_IsReadFromTheSyncLibrary()
        {
            var web = CreateWeb();
            // The file goes into the sync library first; with fromLibrary the setting's path is
            // just its name.
            web.Folders["Files_Sync_Library"].Files.Add("staff.xml", Encoding.UTF8.GetBytes(Xml), true);
            AddSetting(web, "staff.xml", "xml", "person", fromLibrary: true);

            Synchronize(web, new SPLibraryFileReader(web, Setting(web)));

            Assert.Equal(new[] { "Иванов|101|IT", "Петров|202|IT" }, Rows(web));
        }

        [Fact]
        public void KeepsUnmatchedItems_UnlessDeleteIsSet_AndDeletesOnlyWithinTheFilter()
        {
            var web = CreateWeb();
            AddEmployee(web, "Сидоров", "300", "HR");
            // With deleteFromList false, the item missing from the file must survive, and the
            // history records zero deletions.
            AddSetting(web, TempFile(Xml, ".xml"), "xml", "person", deleteFromList: false);
            Synchronize(web, new FileReader(Setting(web)));
            Assert.Equal(new[] { "Иванов|101|IT", "Петров|202|IT", "Сидоров|300|HR" }, Rows(web));
            Assert.Equal("0", Convert.ToString(History(web).Single()["Num_Delete_Entries"]));

            // A second site where Department is the filter field. Every department in the file is
            // IT, so the IT item missing from the file is deleted and the HR item is outside the
            // filter and kept.
            var filtered = CreateWeb();
            AddEmployee(filtered, "Сидоров", "300", "HR");
            AddEmployee(filtered, "Смирнов", "400", "IT");
            AddSetting(filtered, TempFile(Xml, ".xml"), "xml", "person", filterByDepartment: true);
            Synchronize(filtered, new FileReader(Setting(filtered)));
            Assert.Equal(new[] { "Иванов|101|IT", "Петров|202|IT", "Сидоров|300|HR" }, Rows(filtered));
        }

        [Fact]
        public void AnItemWithAnEmptyFilterField_IsLeftOutsideTheFilter()
        {
            var web = CreateWeb();
            // An item with no Department value falls outside the filter, so it is kept although
            // the file lacks it.
            AddEmployee(web, "Сидоров", "300", null);
            AddSetting(web, TempFile(Xml, ".xml"), "xml", "person", filterByDepartment: true);

            Synchronize(web, new FileReader(Setting(web)));

            Assert.Equal(new[] { "Иванов|101|IT", "Петров|202|IT", "Сидоров|300|" }, Rows(web));
        }

        [Fact]
        public void ALookupField_IsSetAlthoughAnItemOfTheLookupListIsEmpty()
        {
            var web = CreateWeb();
            var departments = web.Lists[web.Lists.Add("Departments", "", SPListTemplateType.GenericList)];
            // The lookup list's first item has no Title; the sync must still resolve IT to the
            // second item.
            departments.AddItem().Update();
            var it = departments.AddItem();
            it["Title"] = "IT";
            it.Update();
            Employees(web).Fields.Delete("Department");
            // Department is replaced by a lookup to Departments, so the file's text value has to
            // be turned into a lookup value.
            Employees(web).Fields.AddLookup("Department", departments.ID, web.ID, false);
            AddSetting(web, TempFile(Xml, ".xml"), "xml", "person");

            Synchronize(web, new FileReader(Setting(web)));

            // Lookup fields are read back as id;#value text and parsed, so only the looked-up
            // title is compared.
            Assert.Equal(new[] { "Иванов|IT", "Петров|IT" }, Employees(web).Items.Cast<SPListItem>()
                .Select(i => i["Title"] + "|" + new SPFieldLookupValue(Convert.ToString(i["Department"])).LookupValue).OrderBy(r => r));
        }

        [Fact]
        public void MissingListField_StopsBeforeReading()
        {
            var web = CreateWeb();
            // The path does not exist, so the expected exception can only come from the field
            // check that runs before the file is read.
            AddSetting(web, "/nonexistent/staff.xml", "xml", "person");
            var fields = web.Lists.Cast<SPList>().First(l => l.RootFolder.Name == "Fields_Sync");
            var extra = fields.AddItem();
            // The id the first settings item of a new site receives, i.e. the one added above.
            extra["List_Settings_ID"] = new SPFieldLookupValue(1, "x");
            // Salary is not a column of Employees.
            extra["Field_Internal_Name_In_List"] = "Salary";
            extra["Selector"] = "salary";
            extra.Update();

            Assert.Throws<InvalidDataException>(() => Synchronize(web, new FileReader(Setting(web))));
            // The failed run must leave no history item.
            Assert.Empty(History(web));
        }

        internal static int FreePort()
        {
            // Port 0 lets the system pick a free port, which is read back and released for the
            // caller to bind.
            var socket = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
