// The example host's commands for the stationery orders and the support requests (DALTEDOR.OrderStationery.*, DALTEDOR.OrderToSupport.*): a command runs as a
// signed-in user (as), a user with an e-mail address joins the site and a group (add-user), and a user control from
// TEMPLATE/CONTROLTEMPLATES is posted back as its page does (post-control): the control is made from its markup's
// Inherits, the posted fields fill the controls the markup declares (by ID), and the handler the markup binds to the
// button's OnClick runs; the address the control redirects to is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using SharePointStandIn;

namespace SharePointHost
{
    internal static partial class Program
    {
        private const string StationeryHelp =
            "  as <login> <command ...>                  run the command as the signed-in user (SPWeb.CurrentUser)\n" +
            "  add-user <url> <login> <email> [group]    add a user with an e-mail address to the site (and to the group)\n" +
            "  post-control <url> <control template> <button id> [field=value ...]   post a user control back: fill its\n" +
            "                                            fields, click the button; print where it redirects\n";

        private static bool RunStationery(List<string> words)
        {
            string Arg(int i) => words.Count > i ? words[i] : throw new ArgumentException(Help + StationeryHelp);
            switch (words[0])
            {
                case "as":
                    CurrentUser.Login = Arg(1);
                    if (!Run(words.Skip(2).ToList())) throw new InvalidOperationException("the command failed");
                    return true;
                case "add-user":
                    OnWeb(Arg(1), web =>
                    {
                        web.SiteUsers.Add(Arg(2), Arg(3), Arg(2), "");
                        if (words.Count > 4) web.SiteGroups[Arg(4)].AddUser(web.EnsureUser(Arg(2)));
                        Console.WriteLine("user " + Arg(2) + " (id " + web.EnsureUser(Arg(2)).ID + ") <" + web.EnsureUser(Arg(2)).Email + ">" + (words.Count > 4 ? " in '" + Arg(4) + "'" : ""));
                    });
                    return true;
                case "post-control":
                    OnWeb(Arg(1), web => PostControl(web, Arg(2), Arg(3), words.Skip(4)));
                    return true;
                default:
                    return false;
            }
        }

        private static void PostControl(SPWeb web, string template, string buttonId, IEnumerable<string> fields)
        {
            var markup = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "CONTROLTEMPLATES", template));
            var inherits = Regex.Match(markup, "<%@\\s*Control[^%]*\\bInherits=\"([^\"]+)\"").Groups[1].Value;
            var control = (UserControl)Activator.CreateInstance(Type.GetType(inherits, true));
            // the web application the control runs in (what ApplicationHost gives an ASP.NET application's domain)
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            HttpContext.Current = new HttpContext(new HttpRequest("", web.Url + "/default.aspx", ""), new HttpResponse(new StringWriter()));
            var page = LayoutsPages.WithContext(new Page());
            page.Controls.Add(control);
            control.Page = page;
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var field in fields)
            {
                var id = field.Substring(0, field.IndexOf('='));
                var tag = Regex.Match(markup, "<asp:(\\w+)\\s[^>]*\\bID=\"" + id + "\"").Groups[1].Value;
                var input = (Control)Activator.CreateInstance(typeof(HiddenField).Assembly.GetType("System.Web.UI.WebControls." + tag, true));
                input.ID = id;
                input.GetType().GetProperty(input is ITextControl ? "Text" : "Value").SetValue(input, field.Substring(id.Length + 1));
                control.GetType().GetField(id, flags).SetValue(control, input);
            }
            var handler = Regex.Match(markup, "<asp:\\w+\\s[^>]*\\bID=\"" + buttonId + "\"[^>]*\\bOnClick=\"(\\w+)\"").Groups[1].Value;
            try
            {
                control.GetType().GetMethod(handler, flags).Invoke(control, new object[] { control, EventArgs.Empty });
            }
            catch (TargetInvocationException exception) when (exception.InnerException is ThreadAbortException)
            {
                // Response.Redirect ends the request by aborting the thread; the web server takes the abort back.
                Thread.ResetAbort();
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
            Console.WriteLine("posted " + template + " (" + buttonId + "): redirect to " + HttpContext.Current.Response.RedirectLocation);
        }
    }
}
