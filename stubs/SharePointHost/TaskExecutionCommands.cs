// The example host's commands for task execution (Daltedor.TaskExecution.*): make a group of the site's users, run a web application's
// timer job as SharePoint's timer service does (Execute on the job kept with the farm), and serve a web service as its
// .svc under _vti_bin does: the service class the .svc names is made for each request, with SPContext on the web the
// request is for, and its [WebInvoke] operations take a wrapped JSON body and answer JSON (what WCF's webHttp dispatch
// does; Mono's WebServiceHost fails on JSON requests). Mail sent asynchronously is waited for before the program ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using SharePointStandIn;

namespace SharePointHost
{
    internal static partial class Program
    {
        private const string TaskExecutionHelp =
            "  add-group <url> <name> [login ...]         make a group of the site (owner: the site's owner) or take the one there, add\n" +
            "                                            these users; show its users and their ids (id;#name sets a user field)\n" +
            "  run-job <url> <job title>                 run the web application's timer job as the timer service does\n" +
            "  call-service <url> <.svc under ISAPI> <operation> <json>   serve the .svc at <url>/_vti_bin on 127.0.0.1, post the json\n" +
            "  serve-service <url> <.svc under ISAPI> <port>   serve the .svc until Enter is pressed\n";

        private static bool RunTaskExecution(List<string> words)
        {
            string Arg(int i) => words.Count > i ? words[i] : throw new ArgumentException(Help + TaskExecutionHelp);
            switch (words[0])
            {
                case "add-group":
                    OnWeb(Arg(1), web =>
                    {
                        if (!web.SiteGroups.Cast<SPGroup>().Any(g => g.Name == Arg(2))) web.SiteGroups.Add(Arg(2), web.Site.Owner, null, "");
                        foreach (var login in words.Skip(3)) web.SiteGroups[Arg(2)].AddUser(web.EnsureUser(login));
                        Console.WriteLine("group '" + Arg(2) + "' (id " + web.SiteGroups[Arg(2)].ID + "): "
                            + string.Join(", ", web.SiteGroups[Arg(2)].Users.Cast<SPUser>().Select(u => u.LoginName + " (id " + u.ID + ")")));
                    });
                    return true;
                case "run-job":
                    using (var site = new SPSite(Arg(1)))
                    {
                        var job = site.WebApplication.JobDefinitions.Cast<SPJobDefinition>().FirstOrDefault(j => j.Title == Arg(2))
                                  ?? throw new ArgumentException("No timer job '" + Arg(2) + "' in the web application of " + site.Url);
                        // A new random Guid is passed as the target instance id, so the job gets
                        // no content database's id, unlike a run by the timer service.
                        job.Execute(Guid.NewGuid());
                        Console.WriteLine("ran timer job '" + job.Title + "'");
                    }
                    WaitForAsyncWork();
                    return true;
                case "call-service":
                    using (var listener = ServeService(Arg(1), Arg(2), FreePort(), out var address))
                    using (var client = new WebClient { Encoding = Encoding.UTF8 })
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                        Console.WriteLine("POST " + address + "/" + Arg(3));
                        Console.WriteLine(client.UploadString(address + "/" + Arg(3), Arg(4)));
                    }
                    WaitForAsyncWork();
                    return true;
                case "serve-service":
                    using (ServeService(Arg(1), Arg(2), int.Parse(Arg(3)), out var served))
                    {
                        Console.WriteLine("serving " + served + " (Enter stops)");
                        Console.ReadLine();
                    }
                    return true;
                default:
                    return false;
            }
        }

        private static int FreePort()
        {
            var socket = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        /// <summary>Serves the service the .svc names at &lt;web url&gt;/_vti_bin/&lt;svc path&gt; on 127.0.0.1.</summary>
        private static HttpListener ServeService(string webUrl, string svcPath, int port, out string address)
        {
            var markup = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ISAPI", svcPath.Replace('/', Path.DirectorySeparatorChar)));
            var serviceType = Type.GetType(Regex.Match(markup, "Service=\"([^\"]+)\"").Groups[1].Value, true);
            var web = new SPSite(webUrl).OpenWeb();
            var path = new Uri(web.Url).AbsolutePath.TrimEnd('/') + "/_vti_bin/" + svcPath.Replace('\\', '/');
            address = "http://127.0.0.1:" + port + path;
            var listener = new HttpListener();
            listener.Prefixes.Add(address + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext request;
                    try { request = listener.GetContext(); } catch (HttpListenerException) { break; } catch (ObjectDisposedException) { break; }
                    SPContext.Current = new SPContext { Web = web };
                    Dispatch(serviceType, request);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        /// <summary>Calls the contract operation named by the last URL segment with the wrapped JSON body's members.</summary>
        private static void Dispatch(Type serviceType, HttpListenerContext context)
        {
            var json = new JavaScriptSerializer();
            string answer;
            var status = 200;
            try
            {
                var name = context.Request.Url.Segments.Last();
                // The operation is matched only by method name against the last URL segment, so a
                // UriTemplate set on [WebInvoke] is ignored, unlike WCF, and [WebGet] operations
                // are not served; First throws when nothing matches, and the caller gets a 500.
                var operation = serviceType.GetInterfaces().Where(i => i.GetCustomAttributes(typeof(ServiceContractAttribute), false).Any())
                    .SelectMany(i => i.GetMethods()).First(m => m.Name == name && m.GetCustomAttributes(typeof(WebInvokeAttribute), false).Any());
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var members = json.Deserialize<Dictionary<string, object>>(body);
                var arguments = operation.GetParameters()
                    .Select(p => members.TryGetValue(p.Name, out var value) && value != null ? json.ConvertToType(value, p.ParameterType) : null).ToArray();
                var service = Activator.CreateInstance(serviceType);
                answer = json.Serialize(operation.Invoke(service, arguments));
            }
            catch (Exception exception)
            {
                status = 500;
                answer = json.Serialize((exception as TargetInvocationException)?.InnerException?.Message ?? exception.Message);
            }
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Waits for work queued on the thread pool (mail sent asynchronously) before the program ends.</summary>
        private static void WaitForAsyncWork()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            // The wait gives up after 600 polls 50 ms apart, about 30 seconds, even if pool
            // threads are still busy.
            for (var i = 0; i < 600; i++)
            {
                ThreadPool.GetAvailableThreads(out var available, out _);
                if (available == max) return;
                Thread.Sleep(50);
            }
        }
    }
}
