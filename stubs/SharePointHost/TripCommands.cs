// The example host's commands for what DALTEDOR.OfficeDocuments fills: where a list's items are (the registration cards filed into their
// folders), and what a user sees of a web part page (the task page) without its rendering: the web's quick launch, and
// the page's web parts with their zone and, for a list view, the list it shows, on which web, and for whom (its
// audience filter), for a content editor its content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Navigation;
using XsltListViewWebPart = Microsoft.SharePoint.WebPartPages.XsltListViewWebPart;

namespace SharePointHost
{
    internal static partial class Program
    {
        private const string TripHelp =
            "  show-page <url> <page url>                show the web's quick launch and the page's web parts (zone, title, list shown)\n" +
            "  show-items <url> <list>                   show where the list's items are (their URLs)\n";

        private static bool RunTrip(List<string> words)
        {
            if (words[0] != "show-page" && words[0] != "show-items") return false;
            if (words.Count < 3) throw new ArgumentException(Help + TripHelp);
            if (words[0] == "show-items")
            {
                OnWeb(words[1], web =>
                {
                    foreach (SPListItem item in FindList(web, words[2]).Items) Console.WriteLine("item " + item.ID + " " + item.Url + " '" + item.Title + "'");
                });
                return true;
            }
            OnWeb(words[1], web =>
            {
                foreach (SPNavigationNode heading in web.Navigation.QuickLaunch)
                    Console.WriteLine("quick launch '" + heading.Title + "' " + heading.Url
                        + string.Concat(heading.Children.Cast<SPNavigationNode>().Select(n => "; '" + n.Title + "' " + n.Url)));
                using (var manager = web.GetLimitedWebPartManager(words[2], PersonalizationScope.Shared))
                    foreach (WebPart part in manager.WebParts)
                    {
                        var line = "web part '" + part.Title + "' " + part.GetType().Name + " in zone " + manager.GetZoneID(part);
                        if (part is Microsoft.SharePoint.WebPartPages.ContentEditorWebPart editor)
                            line += ": " + editor.Content?.InnerText;
                        if (part is XsltListViewWebPart view)
                            using (var listWeb = web.Site.OpenWeb(view.WebId == Guid.Empty ? web.ID : view.WebId))
                                line += ": list '" + listWeb.Lists[new Guid(view.ListName)].Title + "' of " + listWeb.Url + ", audience '" + view.AuthorizationFilter + "'";
                        Console.WriteLine(line);
                    }
            });
            return true;
        }
    }
}
