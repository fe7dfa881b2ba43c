// The example host's part of the web server for _layouts pages: a page's markup (TEMPLATE/LAYOUTS/<path> beside the
// program, as SharePoint deploys it) names its code-behind class (Inherits); the host makes that page with a request
// for the page's URL and query, raises its Load event as ASP.NET's AutoEventWireup does (Page_Load), and keeps what
// the page wrote to the response: the headers are printed, the body is saved to a file.
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using Microsoft.SharePoint;

namespace SharePointHost
{
    internal static class LayoutsPages
    {
        internal static void Open(SPWeb web, string pagePath, string query, string outputFile)
        {
            var markup = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "LAYOUTS", pagePath));
            var inherits = Regex.Match(markup, "<%@\\s*Page[^%]*\\bInherits=\"([^\"]+)\"").Groups[1].Value;
            var page = (Page)Activator.CreateInstance(Type.GetType(inherits, true));
            var request = new WorkerRequest(web.ServerRelativeUrl.TrimEnd('/') + "/_layouts/15/" + pagePath, query);
            HttpContext.Current = new HttpContext(request);
            WithContext(page);
            var load = page.GetType().GetMethod("Page_Load", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                load?.Invoke(page, new object[] { page, EventArgs.Empty });
            }
            catch (TargetInvocationException exception) when (exception.InnerException is ThreadAbortException)
            {
                // Response.End ends the request by aborting the thread; the web server takes the abort back.
                Thread.ResetAbort();
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
            HttpContext.Current.Response.Flush();
            Console.Write(request.Headers);
            File.WriteAllBytes(outputFile, request.Body.ToArray());
            Console.WriteLine("response body: " + request.Body.Length + " bytes, saved to " + outputFile);
        }

        /// <summary>The page with the current request's context, request and response, as ASP.NET's ProcessRequest gives them.</summary>
        internal static T WithContext<T>(T page) where T : Page
        {
            var context = HttpContext.Current;
            foreach (var field in typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (field.FieldType == typeof(HttpContext)) field.SetValue(page, context);
                else if (field.FieldType == typeof(HttpRequest)) field.SetValue(page, context.Request);
                else if (field.FieldType == typeof(HttpResponse)) field.SetValue(page, context.Response);
            return page;
        }

        private class WorkerRequest : HttpWorkerRequest
        {
            private readonly string path;
            private readonly string query;

            public WorkerRequest(string path, string query)
            {
                this.path = path;
                this.query = query ?? "";
            }

            public MemoryStream Body { get; } = new MemoryStream();
            public string Headers { get; private set; } = "";

            public override string GetUriPath() => path;
            public override string GetQueryString() => query;
            public override string GetRawUrl() => query.Length == 0 ? path : path + "?" + query;
            public override string GetHttpVerbName() => "GET";
            public override string GetHttpVersion() => "HTTP/1.0";
            public override string GetRemoteAddress() => "127.0.0.1";
            public override int GetRemotePort() => 0;
            public override string GetLocalAddress() => "127.0.0.1";
            public override int GetLocalPort() => 80;
            public override void SendStatus(int statusCode, string statusDescription) => Headers += "HTTP " + statusCode + " " + statusDescription + "\n";
            public override void SendKnownResponseHeader(int index, string value) => Headers += GetKnownResponseHeaderName(index) + ": " + value + "\n";
            public override void SendUnknownResponseHeader(string name, string value) => Headers += name + ": " + value + "\n";
            public override void SendResponseFromMemory(byte[] data, int length) => Body.Write(data, 0, length);
            public override void SendResponseFromFile(string filename, long offset, long length) { }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { }
        }
    }
}
