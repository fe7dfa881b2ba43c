// The example host's commands for the typical site (DALTEDOR.Typical.BL.EventReceiver.Service, DALTEDOR.Typical.*): a user likes or unlikes a list item as the likes
// script does (LikesHelper, with the item's display-form URL), likes or comments are switched on or off for a list
// (LikesSetting, CommentsSetting), a web property is set as a site template's property bag sets it, and a library folder becomes the root of a department's quick launch
// (DepartmentQuickLaunchService). Each prints the lists the job writes. add-site-pages makes the wiki library a team site has
// (Site Pages), where the main menu's FAQ page goes.
using System;
using System.Collections.Generic;
using System.Linq;
using DALTEDOR.Typical.BL;
using Microsoft.SharePoint;

namespace SharePointHost
{
    internal static partial class Program
    {
        private const string TypicalHelp =
            "  like-item <url> <list> <id> <login>       the user likes the item (LikesHelper.LikeItem); shows likes and counters\n" +
            "  dislike-item <url> <list> <id> <login>    the user takes the like back (LikesHelper.DislikeItem)\n" +
            "  likes-setting <url> <list> on|off         switch likes on or off for the list (LikesSetting)\n" +
            "  comments-setting <url> <list> on|off      switch comments on or off for the list (CommentsSetting)\n" +
            "  set-property <url> <name> <value>         set a web property, as a site template's property bag does (DALTEDOR.SiteType=DepartmentSite)\n" +
            "  department-quicklaunch <url> <library> <folder>  the folder becomes the quick launch's root (DepartmentQuickLaunchService)\n" +
            "  show-item <url> <list> <id>               every column of the item, hidden ones too (a booking's Location set by its receiver)\n" +
            "  add-site-pages <url>                      make the wiki library Site Pages (SitePages) a team site (STS#0) has\n";

        private static bool RunTypical(List<string> words)
        {
            string Arg(int i, string fallback = null) => words.Count > i ? words[i] : fallback ?? throw new ArgumentException(Help + TypicalHelp);
            switch (words[0])
            {
                case "like-item":
                case "dislike-item":
                    OnWeb(Arg(1), web =>
                    {
                        var list = FindList(web, Arg(2));
                        var pageUrl = web.Site.MakeFullUrl(list.DefaultDisplayFormUrl) + "?ID=" + Arg(3);
                        var user = web.EnsureUser(Arg(4));
                        // The likes scripts call the service at the site collection's root web (siteAbsoluteUrl), whatever web the list is on
                        // (the ribbon's {SiteUrl} is the current web), so its context is the root web.
                        SPContext.Current = new SPContext { Web = web.Site.RootWeb };
                        var helper = new LikesHelper();
                        Console.WriteLine(words[0] + ": " + (words[0] == "like-item"
                            ? helper.LikeItem(pageUrl, user.ID, int.Parse(Arg(3)))
                            : helper.DislikeItem(pageUrl, user.ID, int.Parse(Arg(3)))));
                        Console.WriteLine("liked by the user: " + helper.ItemIsLiked(pageUrl, user.ID, int.Parse(Arg(3))) + ", likes: " + helper.NumberOfLikes(pageUrl, int.Parse(Arg(3))));
                        ShowList(FindList(web.Site.RootWeb, "Понравившийся контент"));
                        ShowList(FindList(web.Site.RootWeb, "Понравившийся контент: Агрегатор"));
                    });
                    return true;
                case "likes-setting":
                case "comments-setting":
                    OnWeb(Arg(1), web =>
                    {
                        var list = FindList(web, Arg(2));
                        SocialSetting setting = words[0] == "likes-setting" ? (SocialSetting)new LikesSetting() : new CommentsSetting();
                        // As SharePoint's list settings pages pass it: List={...}.
                        if (Arg(3) == "on") setting.EnableSetting(web, list.ID.ToString("B"));
                        else setting.DisableSetting(web, list.ID.ToString("B"));
                        using (var site = new SPSite(web.Url))
                        using (var reopened = site.OpenWeb())
                        {
                            var shown = FindList(reopened, Arg(2));
                            Console.WriteLine(setting.WEB_PROPERTY_NAME + " = " + reopened.Properties[setting.WEB_PROPERTY_NAME]
                                + "; enabled for '" + shown.Title + "': " + setting.SettingIsEnabledForList(reopened, shown.ID));
                            foreach (SPUserCustomAction action in shown.UserCustomActions)
                                Console.WriteLine("  ribbon custom action " + action.Location + ": " + action.CommandUIExtension.Length + " chars of CommandUIExtension");
                            foreach (SPEventReceiverDefinition receiver in shown.EventReceivers)
                                Console.WriteLine("  receiver " + receiver.Type + " " + receiver.Class);
                        }
                    });
                    return true;
                case "show-item":
                    OnWeb(Arg(1), web =>
                    {
                        var list = FindList(web, Arg(2));
                        var item = list.GetItemById(int.Parse(Arg(3)));
                        foreach (SPField field in list.Fields)
                            if (!field.ReadOnlyField && item[field.InternalName] != null) Console.WriteLine("  " + field.InternalName + " = " + item[field.InternalName]);
                    });
                    return true;
                case "add-site-pages":
                    OnWeb(Arg(1), web =>
                    {
                        // SharePoint's team site template makes it (feature WikiPageHomePage); the stand-in's STS#0 makes no lists.
                        var library = web.Lists[web.Lists.Add("SitePages", "", SPListTemplateType.WebPageLibrary)];
                        library.Title = "Страницы сайта";
                        library.Update();
                        Console.WriteLine("list '" + library.Title + "' " + library.RootFolder.ServerRelativeUrl);
                    });
                    return true;
                case "set-property":
                    OnWeb(Arg(1), web =>
                    {
                        web.Properties[Arg(2)] = Arg(3);
                        web.Properties.Update();
                        Console.WriteLine(Arg(2) + " = " + web.Properties[Arg(2)]);
                    });
                    return true;
                case "department-quicklaunch":
                    OnWeb(Arg(1), web =>
                    {
                        var folder = web.GetFolder(FindList(web, Arg(2)).RootFolder.Url + "/" + Arg(3).Trim('/'));
                        new DepartmentQuickLaunchService().SetRootFolder(web, folder);
                        ShowList(FindList(web, "QuickLaunch"));
                    });
                    return true;
                default:
                    return false;
            }
        }
    }
}
