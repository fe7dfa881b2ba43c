// The example host's part of the web server for _layouts pages, rendered by Mono's own System.Web as IIS would run
// them: an ASP.NET application for the virtual directory /_layouts/15 over TEMPLATE/LAYOUTS beside the program (its
// bin is the program's folder), which compiles each page from its markup (controls, Inherits code-behind), raises
// its events (Page_Load) and renders it. The farm goes with the request: the application loads it, opens the web at
// the URL as the page's context (SPContext) and saves it after the request. The status, the redirect address and
// the page's text are printed; the HTML (or the file a page writes, e.g. an Excel report) is saved to a file. Fields
// given make the request a posted form.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Microsoft.SharePoint;
using SharePointStandIn;

namespace SharePointHost
{
    internal static partial class Program
    {
        private const string RenderedPagesHelp =
            "  render-page <url> <layouts page> [query] [output file] [field=value | field=@file ...]   run a _layouts page from its\n" +
            "                                            markup (ASP.NET), print its text; fields make it a posted form (files uploaded)\n";

        private static bool RunRenderedPages(List<string> words)
        {
            if (words[0] != "render-page") return false;
            string Arg(int i, string fallback = null) => words.Count > i ? words[i] : fallback ?? throw new ArgumentException(Help + RenderedPagesHelp);
            var layouts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "LAYOUTS");
            if (!Directory.Exists(Path.Combine(layouts, "bin")))
                Process.Start("ln", "-s ../.. \"" + Path.Combine(layouts, "bin") + "\"").WaitForExit();
            // _layouts/15 is a virtual directory of the web application: it runs under the web application's web.config
            // (its HTTP modules), which is beside the program.
            if (!File.Exists(Path.Combine(layouts, "web.config")))
                Process.Start("ln", "-s ../../web.config \"" + Path.Combine(layouts, "web.config") + "\"").WaitForExit();
            FarmStore.Save(FarmFolder);
            var runner = (LayoutsPageRunner)ApplicationHost.CreateApplicationHost(typeof(LayoutsPageRunner), "/_layouts/15", layouts);
            var result = runner.Run(FarmFolder, Arg(1), Arg(2), Arg(3, ""), words.Count > 5 ? Form(words.GetRange(5, words.Count - 5)) : null);
            FarmStore.Load(FarmFolder);
            Console.Write(result[0]);
            File.WriteAllBytes(Arg(4, "response.html"), (byte[])result[1]);
            if (!((string)result[2] ?? "text/").StartsWith("text/"))
            {
                Console.WriteLine("(" + ((byte[])result[1]).Length + " bytes of " + result[2] + " saved to " + Arg(4, "response.html") + ")");
                return true;
            }
            var text = Regex.Replace(Regex.Replace(System.Text.Encoding.UTF8.GetString((byte[])result[1]), "<script[\\s\\S]*?</script>|<[^>]+>", "\n"), "[ \\t\\r]*\\n\\s*", "\n").Trim();
            Console.WriteLine(HttpUtility.HtmlDecode(text));
            Console.WriteLine("(HTML saved to " + Arg(4, "response.html") + ")");
            return true;
        }

        /// <summary>A multipart form of the fields; a value @path is the file at path.</summary>
        private static byte[] Form(List<string> fields)
        {
            var body = new MemoryStream();
            void Write(string text) { var bytes = System.Text.Encoding.UTF8.GetBytes(text); body.Write(bytes, 0, bytes.Length); }
            foreach (var field in fields)
            {
                var name = field.Substring(0, field.IndexOf('='));
                var value = field.Substring(name.Length + 1);
                Write("--" + LayoutsPageRunner.Boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"");
                if (!value.StartsWith("@")) { Write("\r\n\r\n" + value + "\r\n"); continue; }
                Write("; filename=\"" + Path.GetFileName(value.Substring(1)) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                var content = File.ReadAllBytes(value.Substring(1));
                body.Write(content, 0, content.Length);
                Write("\r\n");
            }
            Write("--" + LayoutsPageRunner.Boundary + "--\r\n");
            return body.ToArray();
        }
    }

    /// <summary>Runs in the ASP.NET application's domain: one request for a page of the web at the URL.</summary>
    public class LayoutsPageRunner : MarshalByRefObject
    {
        internal const string Boundary = "----form";

        public object[] Run(string farmFolder, string webUrl, string pagePath, string query, byte[] form)
        {
            FarmStore.Load(farmFolder);
            using (var site = new SPSite(webUrl))
            using (var web = site.OpenWeb())
            {
                SPContext.Current = new SPContext { Web = web };
                var body = new StringWriter();
                var request = new Request(pagePath, query, body, form);
                // the application's modules (web.config) make their Unity containers when it starts: as for receivers, the
                // host registers the bare container under the name first (see UnityContainers)
                UnityContainers.Ensure(DALTEDOR.OrderStationery.Initialization.StationeryUnityConfiguration.UnityContainerName);
                HttpRuntime.ProcessRequest(request);
                FarmStore.Save(farmFolder);
                return new object[] { request.Headers, request.Body.ToArray(), request.ContentType };
            }
        }

        private class Request : SimpleWorkerRequest
        {
            private readonly byte[] form;

            public Request(string page, string query, TextWriter output, byte[] form) : base(page, query, output)
            {
                this.form = form;
            }

            public string Headers { get; private set; } = "";
            public MemoryStream Body { get; } = new MemoryStream();
            public string ContentType { get; private set; }

            // The page's path is the whole path under the application (a page in a subfolder has no path info).
            public override string GetFilePath() => GetUriPath();
            public override string GetPathInfo() => "";
            public override string GetHttpVerbName() => form == null ? "GET" : "POST";
            public override string GetKnownRequestHeader(int index) => form == null ? null
                : index == HeaderContentType ? "multipart/form-data; boundary=" + Boundary : index == HeaderContentLength ? form.Length.ToString() : null;
            public override byte[] GetPreloadedEntityBody() => form;
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            public override void SendStatus(int statusCode, string statusDescription) => Headers += "HTTP " + statusCode + " " + statusDescription + "\n";
            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation) Headers += "Location: " + value + "\n";
                if (index == HeaderContentType) ContentType = value;
            }

            // The body as bytes (a page may write a file), not through the text writer.
            public override void SendResponseFromMemory(byte[] data, int length) => Body.Write(data, 0, length);
        }
    }
}
