/*
 * Integration tests for features, services and event receivers of the Typical solution, each run
 * on a new site collection. A test creates the site, enables features by adding them to a web by
 * id and calling their receiver's FeatureActivated by hand, and then checks the lists, items,
 * permissions, web parts or service results. Setting tests reopen the web with site.OpenWeb after
 * each change before reading state back. Tests of the likes service set SPContext.Current to the
 * root web before calling it.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using DALTEDOR.Typical.BL;
using DALTEDOR.Typical.BL.EventReceiver.Service;
using DALTEDOR.Typical.BL.Service;
using DALTEDOR.Typical.SharePointDataModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Publishing.WebControls;
using Microsoft.SharePoint.WebPartPages;

namespace DALTEDOR.Typical.Tests
{
    public class TypicalTests
    {
        private static SPSite CreateSite()
        {
            // The GUID suffix makes each site collection separate. Callers dispose the site
            // through using.
            var url = "http://intranet.test/sites/t" + Guid.NewGuid().ToString("N");
            return SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
        }

        /// <summary>
        /// The feature is added to the web by its id and wrapped in receiver properties, so the
        /// receiver under test gets the web it was activated on.
        /// </summary>
        private static SPFeatureReceiverProperties Feature(SPWeb web, string id) => new SPFeatureReceiverProperties(web.Features.Add(new Guid(id)));

        /// <summary>The site template's home page: a web part page.</summary>
        private static void AddPage(SPWeb web) => web.Files.Add("default.aspx", System.Text.Encoding.UTF8.GetBytes("<%@ Page Inherits=\"Microsoft.SharePoint.WebPartPages.WebPartPage, Microsoft.SharePoint\" %>"), true);

        /// <summary>A department web with its home page and the navigation feature's quick launch list.</summary>
        private static SPWeb CreateDepartment(SPWeb root, string title)
        {
            // The subsite URL comes from the number of subwebs before the add, so successive
            // departments get dep0, dep1 and so on.
            var web = root.Webs.Add("dep" + root.Webs.Count, title, "", 1049, "STS#0", false, false);
            web.Properties["DALTEDOR.SiteType"] = "DepartmentSite";
            // Properties.Update writes the bag to the web; without it the site type would exist
            // only in this object.
            web.Properties.Update();
            AddPage(web);
            new Navigation.Features.DALTEDOR.Navigation.DALTEDOREventReceiver().FeatureActivated(Feature(web, "be6c7609-c997-4721-b97f-015a094277d9"));
            return web;
        }

        private static SPListItem Add(SPList list, params (string Field, object Value)[] values)
        {
            var item = list.AddItem();
            // Each named pair sets one field. Update saves the item and fires any item event
            // receivers on the list, which is how a receiver can refuse the item in the booking
            // test.
            foreach (var value in values) item[value.Field] = value.Value;
            item.Update();
            return item;
        }

        [Fact]
        public void DepartmentFeaturesInstallTheMainPageQuickLaunchSecurityAndTableOfContents()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                // The root web gets its own home page because the table-of-contents feature is
                // activated on the root and its web part is read from the root's default.aspx.
                AddPage(root);
                var department = CreateDepartment(root, "Транспортный отдел");

                new Features.DALTEDOR.Typcal.DALTEDORTypcalEventReceiver().FeatureActivated(Feature(department, "aa15624a-be66-41a0-8bee-bdbf95f3dddf"));
                new Features.DALTEDOR.Typcal.DepartmentSiteSecurity.DALTEDORTypcalEventReceiver().FeatureActivated(Feature(department, "772608ba-cdd4-40f5-97b9-de581dd266a5"));
                // The .webpart file is read from the TEMPLATE/FEATURES folder copied next to the
                // test assembly. It is uploaded to the site's web part gallery before the
                // table-of-contents feature is activated.
                var toc = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "FEATURES", "DALTEDOR.Typical_DALTEDOR.Typcal.Department.TableOfContents", "TableOfContents.webpart"));
                site.GetCatalog(SPListTemplateType.WebPartCatalog).RootFolder.Files.Add("TableOfContents.webpart", toc, true);
                new Features.DALTEDOR.Typcal.Department.TableOfContents.DALTEDORTypcalDepartmentEventReceiver().FeatureActivated(Feature(root, "55a9c7f9-a8b7-4e0e-8f4b-9e3560c39aa3"));

                var quickLaunch = department.Lists["Панель быстрого доступа"];
                // Titles are sorted so that item order does not matter; the list must hold exactly
                // these two links.
                Assert.Equal(new[] { "Главная", "Календарь подразделения" }, quickLaunch.Items.Cast<SPListItem>().Select(i => i.Title).OrderBy(t => t));
                var links = quickLaunch.Items.Cast<SPListItem>().ToDictionary(i => i.Title);
                // The home link keeps inherited permissions, while the calendar link gives the
                // staff group, named after the department title, the Reader role.
                Assert.False(links["Главная"].HasUniqueRoleAssignments);
                Assert.Contains(links["Календарь подразделения"].RoleAssignments.Cast<SPRoleAssignment>(), a => a.Member.Name == "Транспортный отдел - сотрудники"
                    && a.RoleDefinitionBindings.Cast<SPRoleDefinition>().Any(d => d.Name == department.RoleDefinitions.GetByType(SPRoleType.Reader).Name));
                // Role definitions are matched by the names GetByType returns for this web rather
                // than by literal names.
                Assert.Contains(department.RoleAssignments.Cast<SPRoleAssignment>(), a => a.Member.Name == "Транспортный отдел - сотрудники"
                    && a.RoleDefinitionBindings.Cast<SPRoleDefinition>().Any(d => d.Name == department.RoleDefinitions.GetByType(SPRoleType.Contributor).Name));
                using (var manager = root.GetLimitedWebPartManager("default.aspx", System.Web.UI.WebControls.WebParts.PersonalizationScope.Shared))
                {
                    // Assert.Single fails if the page holds zero table-of-contents web parts or
                    // more than one.
                    var part = Assert.Single(manager.WebParts.OfType<TableOfContentsWebPart>());
                    Assert.Equal("Подразделения", part.Title);
                    Assert.Equal(2, part.LevelsToShow);
                }
            }
        }

        [Fact]
        public void MainMenuFeatureMakesTheWikiPagesWithTheirTextAndTheTemplateLibraries()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                // The wiki library Site Pages a team site has; the FAQ page goes there.
                root.Lists.Add("SitePages", "", SPListTemplateType.WebPageLibrary);

                // The menu feature fills the wiki pages and template libraries checked below.
                new Features.DALTEDOR.Typcal.Menu.DALTEDORTypcalEventReceiver().FeatureActivated(Feature(root, "7ed36702-07cb-44d0-8d91-95070e5a5207"));

                Assert.StartsWith("<h2>FAQ</h2>", (string)root.GetFile("SitePages/FAQ.aspx").Item["WikiField"]);
                Assert.StartsWith("<h2>Реквизиты</h2>", (string)root.GetFile("AboutCompanyPages/Реквизиты.aspx").Item["WikiField"]);
                // Exact file counts: 15 in one library and 6 in the other.
                Assert.Equal(15, root.Lists["Сотрудникам"].RootFolder.Files.Count);
                Assert.Equal(6, root.Lists["Шаблоны документов для аттестации"].RootFolder.Files.Count);
            }
        }

        [Fact]
        public void LikesServiceKeepsOneLikePerUserAndCountsThem()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                new Features.DALTEDOR.Typical.Likes.DALTEDORTypicalEventReceiver().FeatureActivated(Feature(root, "60b254bb-39cd-4435-96ac-ea83c9561168"));
                // Lists.Add returns the new list's id, which the indexer then uses to fetch the
                // list.
                var news = root.Lists[root.Lists.Add("News", "", SPListTemplateType.GenericList)];
                var item = Add(news, ("Title", "Новость"));
                SPContext.Current = new SPContext { Web = root };
                // The page URL is the list's full display form URL plus "?ID=", pointing at this
                // item.
                var page = site.MakeFullUrl(news.DefaultDisplayFormUrl) + "?ID=" + item.ID;
                var first = root.EnsureUser(@"CONTOSO\first").ID;
                var second = root.EnsureUser(@"CONTOSO\second").ID;
                var helper = new LikesService();

                // Trace: the first user likes twice and the second once, then the first dislikes.
                // The result is first not liked, second liked and a count of "1", so repeat likes
                // must not stack.
                helper.LikeItem(page, first, item.ID);
                helper.LikeItem(page, first, item.ID);
                helper.LikeItem(page, second, item.ID);
                helper.DislikeItem(page, first, item.ID);

                // The service returns these results as strings such as "True", "False" and "1"
                // rather than as bool or int.
                Assert.Equal("False", helper.ItemIsLiked(page, first, item.ID));
                Assert.Equal("True", helper.ItemIsLiked(page, second, item.ID));
                Assert.Equal("1", helper.NumberOfLikes(page, item.ID));
                // CountLikes takes a set of item ids and returns one entry here, for the only
                // item, with a count of 1.
                var count = Assert.Single(helper.CountLikes(page, new[] { item.ID }));
                Assert.Equal(1, count.Count);
                Assert.Equal(item.ID, count.ItemId);
            }
        }

        [Fact]
        public void LikesServiceRecordsTheWebOfTheLikedList()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                new Features.DALTEDOR.Typical.Likes.DALTEDORTypicalEventReceiver().FeatureActivated(Feature(root, "60b254bb-39cd-4435-96ac-ea83c9561168"));
                var web = root.Webs.Add("press", "Пресс-центр", "", 1049, "STS#0", false, false);
                // The liked list lives on a subweb, while the like is read through the repository
                // on the root web.
                var news = web.Lists[web.Lists.Add("News", "", SPListTemplateType.GenericList)];
                var item = Add(news, ("Title", "Новость"));
                SPContext.Current = new SPContext { Web = root };
                var user = root.EnsureUser(@"CONTOSO\first").ID;

                new LikesService().LikeItem(site.MakeFullUrl(news.DefaultDisplayFormUrl) + "?ID=" + item.ID, user, item.ID);

                var like = new Repository.DALTEDORTypicalRepositoryFactory().LikesModule.LikesRepository.GetEntityByUserListItem(root, user, news.ID, item.ID);
                // The stored like names the subweb that owns the list, by id and title, and not
                // the root web.
                Assert.Equal(web.ID, like.Web);
                Assert.Equal("Пресс-центр", like.WebTitle);
            }
        }

        [Fact]
        public void LikesServiceTakesAPageInTheRootFolderOfALibrary()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                new Features.DALTEDOR.Typical.Likes.DALTEDORTypicalEventReceiver().FeatureActivated(Feature(root, "60b254bb-39cd-4435-96ac-ea83c9561168"));
                var web = root.Webs.Add("press", "Пресс-центр", "", 1049, "STS#0", false, false);
                var pages = web.Lists[web.Lists.Add("Pages", "", SPListTemplateType.DocumentLibrary)];
                // The page is a file in the library's root folder; its Item gives the list item
                // id.
                var item = pages.RootFolder.Files.Add("default.aspx", new byte[0], true).Item;
                SPContext.Current = new SPContext { Web = root };
                var user = root.EnsureUser(@"CONTOSO\first").ID;
                // The URL is a plain file path with no "?ID=", so the service has to work out the
                // list and item from the library path.
                var page = web.Url + "/Pages/default.aspx";

                new LikesService().LikeItem(page, user, item.ID);

                Assert.Equal("True", new LikesService().ItemIsLiked(page, user, item.ID));
            }
        }

        [Fact]
        public void LikesSettingSwitchesLikesOnAndOffForAList()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                var news = root.Lists[root.Lists.Add("News", "", SPListTemplateType.GenericList)];
                var setting = new LikesSetting();

                // The setting writes through a web reopened as the system account; a web object read before keeps its old property bag.
                setting.EnableSetting(root, news.ID);
                using (var web = site.OpenWeb(root.ID))
                {
                    Assert.True(setting.SettingIsEnabledForList(web, news.ID));
                    // The list gains a custom action whose command UI extension contains
                    // "likebutton_" followed by the list id in "N" form.
                    Assert.Contains(web.Lists[news.ID].UserCustomActions.Cast<SPUserCustomAction>(), a => a.CommandUIExtension.Contains("likebutton_" + news.ID.ToString("N")));
                }

                setting.DisableSetting(root, news.ID);
                using (var web = site.OpenWeb(root.ID))
                    Assert.False(setting.SettingIsEnabledForList(web, news.ID));
            }
        }

        [Fact]
        public void LikesSettingTakesItsButtonAwayBesideAMenuItemOfTheList()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                var news = root.Lists[root.Lists.Add("News", "", SPListTemplateType.GenericList)];
                // An unrelated item menu action is added first, so the test can show that
                // disabling likes removes only the likes button.
                var menuItem = news.UserCustomActions.Add();
                menuItem.Location = "EditControlBlock";
                menuItem.Name = "PrintItem";
                menuItem.Update();
                var setting = new LikesSetting();
                setting.EnableSetting(root, news.ID);

                setting.DisableSetting(root, news.ID);

                using (var web = site.OpenWeb(root.ID))
                    Assert.Equal(new[] { "PrintItem" }, web.Lists[news.ID].UserCustomActions.Cast<SPUserCustomAction>().Select(a => a.Name));
            }
        }

        [Fact]
        public void CommentsSettingSwitchesCommentsOnAndOffForAList()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                new Features.DALTEDOR.Typical.Likes.DALTEDORTypicalEventReceiver().FeatureActivated(Feature(root, "60b254bb-39cd-4435-96ac-ea83c9561168"));
                var news = root.Lists[root.Lists.Add("News", "", SPListTemplateType.GenericList)];
                var item = Add(news, ("Title", "Новость"));
                var setting = new CommentsSetting();
                const string receiver = "DALTEDOR.Typical.EventReceivers.CommentsListEventReceiver";
                // Finds the "Комментарии" list view web part on the list's display form.
                // SingleOrDefault gives null when the part is missing, which is checked after
                // disabling, and throws if there is more than one.
                XsltListViewWebPart CommentsPart(SPWeb web)
                {
                    using (var manager = web.GetFile(news.DefaultDisplayFormUrl).GetLimitedWebPartManager(System.Web.UI.WebControls.WebParts.PersonalizationScope.Shared))
                        return manager.WebParts.OfType<XsltListViewWebPart>().SingleOrDefault(p => p.Title == "Комментарии");
                }

                // The list id is passed as a string in "B" form, the GUID inside braces.
                setting.EnableSetting(root, news.ID.ToString("B"));
                using (var web = site.OpenWeb(root.ID))
                {
                    var list = web.Lists[news.ID];
                    Assert.True(setting.SettingIsEnabledForList(web, news.ID));
                    // Enabling stamps existing items too: the comments id is the braced list id
                    // followed by the item id, such as "{id}1" for the first item.
                    Assert.Equal("{" + news.ID + "}" + item.ID, list.GetItemById(item.ID)[CommentsSetting.COMMENTS_ID_FIELD_NAME]);
                    Assert.Contains(list.EventReceivers.Cast<SPEventReceiverDefinition>(), r => r.Class == receiver);
                    Assert.Equal(CommentsSetting.COMMENTS_JS_LINK, CommentsPart(web).JSLink);

                    // A new item gets its id as the existing ones did; a comment the comment form posts for it carries the same id.
                    var added = Add(list, ("Title", "Вторая новость"));
                    string commentsId = "{" + news.ID + "}" + added.ID;
                    Assert.Equal(commentsId, list.GetItemById(added.ID)[CommentsSetting.COMMENTS_ID_FIELD_NAME]);
                    var comments = web.Lists["Комментарии"];
                    // The comment's List value is the braced id in upper case, yet its comments id
                    // must equal the form built from news.ID, so the receiver has to produce the
                    // same text for both.
                    var comment = Add(comments, ("Web", web.Url), ("List", news.ID.ToString("B").ToUpperInvariant()), ("Item", added.ID), ("Comment", "Согласен"));
                    Assert.Equal(commentsId, comments.GetItemById(comment.ID)[CommentsSetting.COMMENTS_ID_FIELD_NAME]);
                }

                // Disabling must take away the field, the event receiver and the display-form web
                // part, each checked below.
                setting.DisableSetting(root, news.ID.ToString("B"));
                using (var web = site.OpenWeb(root.ID))
                {
                    var list = web.Lists[news.ID];
                    Assert.False(setting.SettingIsEnabledForList(web, news.ID));
                    Assert.False(list.Fields.ContainsField(CommentsSetting.COMMENTS_ID_FIELD_NAME));
                    Assert.DoesNotContain(list.EventReceivers.Cast<SPEventReceiverDefinition>(), r => r.Class == receiver);
                    Assert.Null(CommentsPart(web));
                }
            }
        }

        [Fact]
        public void CarBookingThatOverlapsAnotherIsRefusedItsOwnEditIsNotAndTheCarBecomesTheLocation()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                // The lists and receivers of module ReservationsAuto (its calendar views and pages aside).
                var cars = root.Lists[root.Lists.Add("MachinesList", "", SPListTemplateType.GenericList)];
                var bookings = root.Lists[root.Lists.Add("Machines", "", SPListTemplateType.Events)];
                // The booking list gets a lookup named "Car" pointing at the car list.
                bookings.Fields.AddLookup("Car", cars.ID, false);
                // Receivers for adding, updating, added and updated events are registered by the
                // assembly and class names the module configurator exposes.
                foreach (var type in new[] { SPEventReceiverType.ItemAdding, SPEventReceiverType.ItemUpdating, SPEventReceiverType.ItemAdded, SPEventReceiverType.ItemUpdated })
                    bookings.EventReceivers.Add(type, ReservationsDataModelConfigurator.ASSEMBLY_FULL_NAME, ReservationsDataModelConfigurator.CARS_ER_CLASS_FULL_NAME);
                // The lists are created with internal URL names and then given their display
                // titles.
                cars.Title = "Справочник автомобилей";
                cars.Update();
                bookings.Title = "Бронирование автотранспорта";
                bookings.Update();
                var car = Add(cars, ("Title", "Volvo"));
                var lookup = new SPFieldLookupValue(car.ID, "Volvo");

                // The first booking spans three days. The second starts inside it and is refused
                // by a receiver when it is added. The third starts the day after the first ends,
                // so it is accepted.
                var booked = Add(bookings, ("Title", "Поездка"), ("Car", lookup), ("EventDate", new DateTime(2026, 12, 1)), ("EndDate", new DateTime(2026, 12, 3)));
                var refused = Assert.Throws<SPException>(() => Add(bookings, ("Title", "Ещё"), ("Car", lookup), ("EventDate", new DateTime(2026, 12, 2)), ("EndDate", new DateTime(2026, 12, 5))));
                Add(bookings, ("Title", "Позже"), ("Car", lookup), ("EventDate", new DateTime(2026, 12, 4)), ("EndDate", new DateTime(2026, 12, 5)));
                // Editing the first booking must not count as overlapping itself, so its title
                // change is saved.
                var edited = bookings.GetItemById(booked.ID);
                edited["Title"] = "Поездка в офис";
                edited.Update();

                Assert.StartsWith("Выбранная машина недоступна в данное время", refused.Message);
                // The refused booking was never saved, which leaves the first and the third.
                Assert.Equal(2, bookings.Items.Count);
                // The receiver copies the booked car's title into Location.
                Assert.Equal("Volvo", bookings.GetItemById(booked.ID)["Location"]);
                Assert.Equal("Поездка в офис", bookings.GetItemById(booked.ID)["Title"]);
            }
        }


        [Fact]
        public void ListReportIsMadeFromTheDefaultPatternAndRefusedWithoutOne()
        {
            using (var site = CreateSite())
            {
                var root = site.RootWeb;
                // The "SPReporting" module is installed through its feature, which supplies the
                // "Шаблоны отчетов" library used below.
                new FeatureERModuleService().Activate(Feature(root, "61154b35-dc39-4862-9cd7-9ef55643e6c2"), "SPReporting");
                var orders = root.Lists[root.Lists.Add("Orders", "", SPListTemplateType.GenericList)];
                Add(orders, ("Title", "Бумага"));
                // A bare context whose response writes to a StringWriter; it only serves the call
                // expected to be refused.
                var context = new HttpContext(new HttpRequest("", "http://intranet.test/_layouts/15/exportToExcel.aspx", ""), new HttpResponse(new StringWriter()));

                // With no Default.xls in the templates library, Create throws
                // ApplicationException.
                var error = Assert.Throws<ApplicationException>(() => new CreateListReportService().Create(context, root, orders.ID));
                Assert.StartsWith("Не обнаружен универсальный шаблон", error.Message);

                var template = new NPOI.HSSF.UserModel.HSSFWorkbook();
                // An xls workbook built with NPOI whose first cell holds the "{Title}" placeholder
                // is uploaded as Default.xls, the default pattern.
                template.CreateSheet("Отчёт").CreateRow(0).CreateCell(0).SetCellValue("{Title}");
                var bytes = new MemoryStream();
                template.Write(bytes);
                root.Lists["Шаблоны отчетов"].RootFolder.Files.Add("Default.xls", bytes.ToArray(), true);
                var request = new PageRequest("/_layouts/15/DALTEDOR.SharePointReporting2013/exportToExcel.aspx");
                // This request keeps the response bytes in its Body. After Flush they are read
                // back as a workbook, and the placeholder must now hold the item's title.
                context = new HttpContext(request);
                new CreateListReportService().Create(context, root, orders.ID);
                context.Response.Flush();

                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new MemoryStream(request.Body.ToArray())).GetSheetAt(0);
                Assert.Equal("Бумага", sheet.GetRow(0).GetCell(0).StringCellValue);
            }
        }

        [Fact]
        public void DepartmentQuickLaunchTakesTheRootFolderAndItsSubfolders()
        {
            using (var site = CreateSite())
            {
                var department = CreateDepartment(site.RootWeb, "Бухгалтерия");
                new Features.DALTEDOR.Typcal.DALTEDORTypcalEventReceiver().FeatureActivated(Feature(department, "aa15624a-be66-41a0-8bee-bdbf95f3dddf"));
                // The "InternalDocuments" module is installed on the department and supplies the
                // "Внутренние документы" library.
                new FeatureERModuleService().Activate(Feature(department, "d5a1c6a1-7d1e-4c55-9d4e-1b2a6a0c0002"), "InternalDocuments");
                var library = department.Lists["Внутренние документы"];
                var folder = library.RootFolder.SubFolders.Add("Приказы");
                // One folder with one subfolder, so the quick launch can be checked for both
                // levels.
                folder.SubFolders.Add("2026");

                // The folder is fetched again by its URL through the department web before it is
                // passed in.
                new DepartmentQuickLaunchService().SetRootFolder(department, department.GetFolder(folder.Url));

                var titles = department.Lists["Панель быстрого доступа"].Items.Cast<SPListItem>().Select(i => i.Title).ToList();
                // Contains checks only that both titles are present; other quick launch items may
                // also remain.
                Assert.Contains("Приказы", titles);
                Assert.Contains("2026", titles);
            }
        }
    }
}
