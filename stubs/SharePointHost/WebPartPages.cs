// The example host's part for web part pages: the site template's pages (a web part page with its zones, put at a
// web-relative URL) and the rendering of a web part placed on a page, as SharePoint's page does it: the part is made
// from what the page keeps (SPLimitedWebPartManager), goes through Init and Load on a page (its OnInit, its Load
// handlers, data binding), and its HTML is printed. A list item may be given as the item the page shows (SPContext).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;

namespace SharePointHost
{
    internal static partial class Program
    {
        private const string PagesHelp =
            "  add-page <url> <page url>                 put a web part page (zones LeftColumn, RightColumn) at the web-relative URL\n" +
            "  add-webpart <url> <page url> <gallery name> <title>   add a web part from the gallery to the page (zone RightColumn)\n" +
            "  add-attachment <url> <list> <id> <file>   attach a local file to the list item\n" +
            "  render-webpart <url> <page url> <title> [list id]   render the web part titled <title> on the page (for the list item)\n";

        private static bool RunPages(List<string> words)
        {
            string Arg(int i, string fallback = null) => words.Count > i ? words[i] : fallback ?? throw new ArgumentException(Help);
            switch (words[0])
            {
                case "add-page":
                    OnWeb(Arg(1), web =>
                    {
                        var markup = "<%@ Page Inherits=\"Microsoft.SharePoint.WebPartPages.WebPartPage, Microsoft.SharePoint\" %>\n"
                            + "<WebPartPages:WebPartZone runat=\"server\" ID=\"LeftColumn\" />\n<WebPartPages:WebPartZone runat=\"server\" ID=\"RightColumn\" />\n";
                        Console.WriteLine("added page " + web.Files.Add(Arg(2), Encoding.UTF8.GetBytes(markup), true).Url);
                    });
                    return true;
                case "add-webpart":
                    OnWeb(Arg(1), web =>
                    {
                        // As a user adds one from the gallery: the solution's own service (DALTEDOR.SharePoint.Interoperation) imports it onto the page.
                        new DALTEDOR.SharePoint.Interoperation.Service.AddCustomWebPartService()
                            .Add(web, Arg(2), "RightColumn", 0, Arg(3), Arg(4), PartChromeType.Default, System.Web.UI.WebControls.Unit.Empty);
                        Console.WriteLine("added web part '" + Arg(4) + "' (" + Arg(3) + ") to " + Arg(2));
                    });
                    return true;
                case "add-attachment":
                    OnWeb(Arg(1), web =>
                    {
                        var item = web.Lists.Cast<SPList>().First(l => l.Title == Arg(2) || l.RootFolder.Name == Arg(2)).GetItemById(int.Parse(Arg(3)));
                        item.Attachments.Add(Path.GetFileName(Arg(4)), File.ReadAllBytes(Arg(4)));
                        item.Update();
                        Console.WriteLine("attached " + item.Attachments.UrlPrefix + Path.GetFileName(Arg(4)));
                    });
                    return true;
                case "render-webpart":
                    OnWeb(Arg(1), web =>
                    {
                        if (words.Count > 5)
                        {
                            var list = web.Lists.Cast<SPList>().First(l => l.Title == Arg(4) || l.RootFolder.Name == Arg(4));
                            SPContext.Current.List = list;
                            SPContext.Current.ListItem = list.GetItemById(int.Parse(Arg(5)));
                        }
                        Console.WriteLine(RenderWebPart(web, Arg(2), Arg(3)));
                    });
                    return true;
                default:
                    return false;
            }
        }

        internal static string RenderWebPart(SPWeb web, string pageUrl, string title)
        {
            using (var manager = web.GetLimitedWebPartManager(pageUrl, PersonalizationScope.Shared))
            {
                var part = manager.WebParts.Cast<WebPart>().FirstOrDefault(p => p.Title == title)
                    ?? throw new ArgumentException("no web part '" + title + "' on " + pageUrl);
                // The page's zone: a container already through Init and Load (a Page needs an ASP.NET application).
                var zone = new System.Web.UI.WebControls.PlaceHolder();
                Lifecycle(zone, "InitRecursive", (Control)null);
                Lifecycle(zone, "LoadRecursive");
                try
                {
                    zone.Controls.Add(part); // catches the part up: OnInit, then Load
                }
                catch (NotImplementedException exception) when (exception.TargetSite?.DeclaringType == typeof(Part))
                {
                    // Mono's Part.DataBind is not written; .NET's binds the part and its children, as Control's does.
                    Lifecycle(part, "DataBind", true);
                }
                var html = new StringWriter();
                // As the zone's chrome does: its own body div around the part's contents (Mono's WebPart has no Direction for a Panel tag).
                var writer = new HtmlTextWriter(html);
                writer.Write("<div class=\"ms-WPBody\" id=\"" + part.ClientID + "\">");
                var contents = typeof(System.Web.UI.WebControls.WebControl).GetMethod("RenderContents", BindingFlags.Instance | BindingFlags.NonPublic);
                try
                {
                    contents.Invoke(part, new object[] { writer });
                }
                catch (TargetInvocationException exception)
                {
                    throw exception.InnerException;
                }
                writer.Write("</div>");
                return html.ToString();
            }
        }

        private static void Lifecycle(Control control, string step, params object[] arguments)
        {
            var method = typeof(Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic, null, arguments.Select(a => a?.GetType() ?? typeof(Control)).ToArray(), null);
            try
            {
                method.Invoke(control, arguments.Length == 0 ? null : arguments);
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
        }
    }
}
