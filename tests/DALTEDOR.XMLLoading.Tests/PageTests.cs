/*
 * Drives the module's layouts pages end to end. Each test builds a site with the SyncTests helpers
 * and runs one request through Open, then checks the redirect Location or the rendered HTML. Open
 * saves the in-memory farm to a temporary folder and starts an ASP.NET application, and PageRunner
 * runs in that application's domain. PageRunner loads the farm there, opens the web, sets
 * SPContext and passes a Request to HttpRuntime, then saves the farm again so Open can reload what
 * the page changed. Form builds the multipart body Request posts, and Rows scrapes the result
 * table's text and colour from the HTML.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Microsoft.SharePoint;
using SharePointStandIn;

// The pages' tests move the farm between application domains: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DALTEDOR.XMLLoading.Tests
{
    public class PageTests
    {
        // Runs the page from its markup (TEMPLATE/LAYOUTS, deployed beside the tests) in an ASP.NET application for
        // /_layouts/15, as the host does: the farm goes to a folder, the application opens the web and runs the request.
        private static string[] Open(SPWeb web, string pagePath, string query, byte[] form = null)
        {
            // The application's physical root: the page markup is resolved from this folder under
            // the test output directory.
            var layouts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "LAYOUTS");
            // ASP.NET loads assemblies from the application's bin folder. The first call therefore
            // links LAYOUTS/bin two levels up to the test output directory, and later calls find
            // the link and skip this step. The ln command assumes a Unix-like host.
            if (!Directory.Exists(Path.Combine(layouts, "bin")))
                Process.Start("ln", "-s ../.. \"" + Path.Combine(layouts, "bin") + "\"").WaitForExit();
            // A new folder name per call, so two requests never read each other's saved farm.
            var farm = Path.Combine(Path.GetTempPath(), "farm" + Guid.NewGuid().ToString("N"));
            // The farm must be saved before the application starts, because PageRunner.Run loads
            // it from this folder inside the other domain.
            FarmStore.Save(farm);
            // CreateApplicationHost starts an application domain for the virtual path /_layouts/15
            // with LAYOUTS as its root and returns a proxy. PageRunner derives from
            // MarshalByRefObject, so Run executes inside that domain, and only strings and byte
            // arrays cross over.
            var runner = (PageRunner)ApplicationHost.CreateApplicationHost(typeof(PageRunner), "/_layouts/15", layouts);
            var result = runner.Run(farm, web.Url, pagePath, query, form);
            // Reloads the state the page saved, so items and files the request changed are visible
            // to the test. Without this the assertions would read the farm as it was before the
            // request.
            FarmStore.Load(farm);
            return result;
        }

        public class PageRunner : MarshalByRefObject
        {
            public string[] Run(string farm, string webUrl, string pagePath, string query, byte[] form)
            {
                // The new domain starts with no farm of its own, so it takes the one Open saved.
                FarmStore.Load(farm);
                using (var site = new SPSite(webUrl))
                using (var web = site.OpenWeb())
                {
                    // The pages take the current web from SPContext, so it is set before the
                    // request runs.
                    SPContext.Current = new SPContext { Web = web };
                    var body = new StringWriter();
                    var request = new Request(pagePath, query, body, form);
                    // Runs the page. The HTML goes to the StringWriter, and a redirect's Location
                    // header is caught by Request.SendKnownResponseHeader.
                    HttpRuntime.ProcessRequest(request);
                    // Saved after the request so that Open can load the page's changes back into
                    // the test's domain.
                    FarmStore.Save(farm);
                    // Element 0 is the redirect target, which is null when the page did not
                    // redirect, and element 1 is the HTML body.
                    return new[] { request.Location, body.ToString() };
                }
            }
        }

        /// <summary>
        /// A worker request that can carry a preloaded multipart body. Without a form it is a GET;
        /// with one it is a POST whose whole body is handed over at once.
        /// </summary>
        private class Request : SimpleWorkerRequest
        {
            private readonly byte[] form;

            public Request(string page, string query, TextWriter output, byte[] form) : base(page, query, output)
            {
                this.form = form;
            }

            /// <summary>
            /// Must match the boundary that Form writes between parts.
            /// </summary>
            public const string Boundary = "----form";
            public string Location { get; private set; }
            public override string GetHttpVerbName() => form == null ? "GET" : "POST";
            /// <summary>
            /// Only Content-Type and Content-Length are supplied, and only for a POST.
            /// Content-Length is the byte count of the preloaded body.
            /// </summary>
            public override string GetKnownRequestHeader(int index) => form == null ? null
                : index == HeaderContentType ? "multipart/form-data; boundary=" + Boundary : index == HeaderContentLength ? form.Length.ToString() : null;
            public override byte[] GetPreloadedEntityBody() => form;
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            /// <summary>
            /// The whole URI path is the file path and path info is empty, so the runtime maps the
            /// request straight to the .aspx file.
            /// </summary>
            public override string GetFilePath() => GetUriPath();
            public override string GetPathInfo() => "";
            public override void SendKnownResponseHeader(int index, string value)
            {
                // Every other response header is dropped; only the redirect target is kept for the
                // tests.
                if (index == HeaderLocation) Location = value;
            }
        }

        // A posted form: its fields and one file.
        private static byte[] Form(string fileField, string fileName, string content, params string[] fields)
        {
            var text = new StringBuilder();
            // Each field string is split at '=' into part name and value, e.g. "__VIEWSTATE="
            // gives the part __VIEWSTATE with an empty value.
            foreach (var field in fields)
                text.Append("--" + Request.Boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Split('=')[0] + "\"\r\n\r\n" + field.Split('=')[1] + "\r\n");
            // The file part comes last and is followed by the closing boundary, which ends in two
            // dashes.
            text.Append("--" + Request.Boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: text/xml\r\n\r\n" + content + "\r\n--" + Request.Boundary + "--\r\n");
            // UTF-8 keeps the non-ASCII button value and file content intact, and Content-Length
            // counts these bytes rather than characters.
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        // The result table's rows: each one's text and colour.
        private static (string Text, string Color)[] Rows(string html) =>
            Regex.Matches(html, "<td style=\"color:(\\w+);\"><span>([^<]*)</span></td><td").Cast<Match>()
                .Select(m => (HttpUtility.HtmlDecode(m.Groups[2].Value), m.Groups[1].Value)).ToArray();

        [Fact]
        public void Sync_RedirectsToTheResultsWithTheQuery()
        {
            var web = SyncTests.CreateWeb();

            // A GET with the query only. The page answers with a redirect, so element 0 holds its
            // Location.
            var location = Open(web, "DALTEDOR.XMLLoading/Sync.aspx", "ListInternalName=Employees")[0];

            // The results page's URL is built from the web URL and carries the query over
            // unchanged.
            Assert.Equal(web.Url + "/_layouts/15/DALTEDOR.XMLLoading/SyncResults.aspx?ListInternalName=Employees", location);
        }

        [Fact]
        public void SyncResults_SynchronisesEachSettingOfTheList_AndShowsTheLog()
        {
            var web = SyncTests.CreateWeb();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, SyncTests.Xml);
            SyncTests.AddSetting(web, path, "xml", "person");
            // Element 1 is the HTML, and Rows keeps each result cell's text and colour.
            var rows = Rows(Open(web, "DALTEDOR.XMLLoading/SyncResults.aspx", "ListInternalName=Employees")[1]);

            // The web is reopened from its URL so the list is read as the page saved it.
            Assert.Equal(new[] { "Иванов|101|IT", "Петров|202|IT" }, SyncTests.Rows(new SPSite(web.Url).OpenWeb()));
            Assert.All(rows, row => Assert.Equal("Green", row.Color));
            Assert.Contains(rows, row => row.Text.Contains("добавлено 2 записей"));
        }

        [Fact]
        public void SyncResults_WithoutTheListName_SaysSo()
        {
            var web = SyncTests.CreateWeb();
            // An empty query leaves ListInternalName out, and the whole result table must then be
            // exactly one red row.
            var rows = Rows(Open(web, "DALTEDOR.XMLLoading/SyncResults.aspx", "")[1]);

            Assert.Equal(new[] { ("Не удалось найти параметр: Внутреннее имя списка", "Red") }, rows);
        }
    
        [Fact]
        public void SyncFileUploading_PutsTheChosenFileIntoTheLibrary_AndPointsTheSettingAtIt()
        {
            var web = SyncTests.CreateWeb();
            var id = SyncTests.AddSetting(web, "old.xml", "xml", "person", fromLibrary: true);
            var settings = web.Lists.Cast<SPList>().First(l => l.RootFolder.Name == "Lists_Sync");
            var setting = settings.GetItemById(id);
            // The test expects a setting with Load_File_Before_Sync to be offered on the upload
            // page, where it is found by its title.
            setting["Load_File_Before_Sync"] = true;
            setting.Update();

            var form = Open(web, "DALTEDOR.XMLLoading/SyncFileUploading.aspx", "ListInternalName=Employees")[1];
            Assert.Contains("Сотрудники из xml", form);
            // The file input's generated name is read from the page, with either attribute order,
            // so the POST uses the name the page binds. Skip(1) drops the whole-match group, and
            // the first successful group of the two alternatives is the name.
            var fileField = Regex.Match(form, "<input[^>]*type=\"file\"[^>]*name=\"([^\"]+)\"|<input[^>]*name=\"([^\"]+)\"[^>]*type=\"file\"").Groups.Cast<Group>().Skip(1).First(g => g.Success).Value;
            // An empty __VIEWSTATE plus the button's name and value make the POST a click of
            // btnStartSync.
            var location = Open(web, "DALTEDOR.XMLLoading/SyncFileUploading.aspx", "ListInternalName=Employees",
                Form(fileField, "staff.xml", SyncTests.Xml, "__VIEWSTATE=", "btnStartSync=Синхронизировать"))[0];

            // After the request the farm was reloaded, so a fresh SPSite sees the uploaded file
            // and the changed setting.
            web = new SPSite(web.Url).OpenWeb();
            Assert.Equal(web.Url + "/_layouts/15/DALTEDOR.XMLLoading/Sync.aspx?ListInternalName=Employees", location);
            Assert.Equal(SyncTests.Xml, Encoding.UTF8.GetString(web.Folders["Files_Sync_Library"].Files["staff.xml"].OpenBinary()));
            // File_Path now holds the uploaded file's name in place of old.xml.
            Assert.Equal("staff.xml", web.Lists.Cast<SPList>().First(l => l.RootFolder.Name == "Lists_Sync").GetItemById(id)["File_Path"]);
        }
    }
}
