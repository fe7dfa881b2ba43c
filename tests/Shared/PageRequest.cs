// A GET of a _layouts page as the web server hands it to ASP.NET, for the SharePoint test projects (linked into each):
// the response's headers and body are kept for the test to read.
using System;
using System.IO;
using System.Web;

namespace DALTEDOR
{
    /// <summary>
    /// Hands ASP.NET a GET request for the given path and query with the test output folder as the
    /// application root. Status, file responses and flushes are dropped; only header lines and body
    /// bytes sent from memory are collected.
    /// </summary>
    internal class PageRequest : HttpWorkerRequest
    {
        private readonly string path;
        private readonly string query;

        public PageRequest(string path, string query = "")
        {
            this.path = path;
            this.query = query;
        }

        public MemoryStream Body { get; } = new MemoryStream();
        public string Headers { get; private set; } = "";

        public override string GetUriPath() => path;
        public override string GetQueryString() => query;
        public override string GetFilePath() => path;
        public override string GetAppPath() => "/";
        /// <summary>
        /// Pages and configuration are resolved against the test output folder.
        /// </summary>
        public override string GetAppPathTranslated() => AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// For example, path "/_layouts/x.aspx" with query "a=1" gives "/_layouts/x.aspx?a=1"; an
        /// empty query gives the path alone.
        /// </summary>
        public override string GetRawUrl() => query.Length == 0 ? path : path + "?" + query;
        public override string GetHttpVerbName() => "GET";
        public override string GetHttpVersion() => "HTTP/1.0";
        public override string GetRemoteAddress() => "127.0.0.1";
        public override int GetRemotePort() => 0;
        public override string GetLocalAddress() => "127.0.0.1";
        public override int GetLocalPort() => 80;
        public override void SendStatus(int statusCode, string statusDescription) { }
        /// <summary>
        /// Each header is appended as "Name: value" plus a newline, in the order ASP.NET sends it.
        /// </summary>
        public override void SendKnownResponseHeader(int index, string value) => Headers += GetKnownResponseHeaderName(index) + ": " + value + "\n";
        public override void SendUnknownResponseHeader(string name, string value) => Headers += name + ": " + value + "\n";
        public override void SendResponseFromMemory(byte[] data, int length) => Body.Write(data, 0, length);
        public override void SendResponseFromFile(string filename, long offset, long length) { }
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { }
    }
}
