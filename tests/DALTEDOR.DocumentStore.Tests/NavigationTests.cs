/*
 * Checks the navigation feature and its repository. The feature creates the quick launch list with
 * its own permissions, and parent titles are null while the list is empty. An AddLinkToList step
 * in a data model upgrade adds a link, and QuickLaunchSiteMapProvider turns the flat links, with
 * their indents and order numbers, into a two-level tree. CreateWeb and WebWithQuickLaunch are
 * internal so the document store tests can reuse them. CreateWeb also points SPContext.Current at
 * the new root web.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using DALTEDOR.Navigation.Features.DALTEDOR.Navigation;
using DALTEDOR.Navigation.Repository;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Publishing.Navigation;

namespace DALTEDOR.Navigation.Tests
{
    public class NavigationTests
    {
        internal static SPWeb CreateWeb()
        {
            // Each call gets its own site collection path, made unique by 32 hex digits, under one
            // host.
            var url = "http://intranet.test/sites/nav" + Guid.NewGuid().ToString("N");
            var site = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
            SPContext.Current = new SPContext { Web = site.RootWeb };
            return site.RootWeb;
        }

        internal static SPWeb WebWithQuickLaunch()
        {
            var web = CreateWeb();
            new DALTEDOREventReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("be6c7609-c997-4721-b97f-015a094277d9"))));
            return web;
        }

        /// <summary>
        /// The link URL is the web's URL plus the title. The indent and order passed in decide
        /// where the provider places the link in the tree.
        /// </summary>
        private static void AddLink(SPWeb web, string title, double indent, double order) =>
            new NavigationRepositoryFactory().QuickLaunchModule.QuickLaunchRepository.Add(new QuickLaunchQuickLaunchEntity
            {
                Title = title, LinkURL = new SPFieldUrlValue(web.ServerRelativeUrl + "/" + title), Indent = indent, OrderNumber = order
            }, web);

        [Fact]
        public void NavigationFeature_CreatesTheQuickLaunchListAndGrantsItsPermissions()
        {
            var web = WebWithQuickLaunch();

            var list = web.GetList(web.ServerRelativeUrl + "/Lists/QuickLaunch");
            Assert.Equal("Панель быстрого доступа", list.Title);
            // The list no longer inherits permissions. Single() requires exactly one role per
            // member, and ToDictionary throws if a member appears twice.
            Assert.True(list.HasUniqueRoleAssignments);
            var granted = list.RoleAssignments.Cast<SPRoleAssignment>()
                .ToDictionary(a => a.Member.Name, a => a.RoleDefinitionBindings.Cast<SPRoleDefinition>().Single().Name);
            Assert.Equal("Contribute", granted[DALTEDOREventReceiver.ADMIN_GROUP_NAME]);
            Assert.Equal("Read", granted[DALTEDOREventReceiver.ALL_USERS]);
        }

        [Fact]
        public void ParentTitles_AreNullWhileTheQuickLaunchIsEmpty()
        {
            var web = WebWithQuickLaunch();
            var repository = new NavigationRepositoryFactory().QuickLaunchModule.QuickLaunchRepository;

            Assert.Null(repository.GetFirstParentTitle(web));
            Assert.Null(repository.GetLastParentTitle(web));
        }

        [Fact]
        public void AddLinkToList_AddsItsLinkWhenTheUpgradeRuns()
        {
            var web = WebWithQuickLaunch();
            var model = new DataModel("Links");
            // The step is registered for the module's upgrade from 0 to 1. Installing the model on
            // a web without that module runs it, so the link exists when Install returns.
            model.Module("Links").Upgrade(0, 1).Do(new AddLinkToList
            {
                QuickLaunchEntity = new QuickLaunchQuickLaunchEntity { Title = "Поручения", LinkURL = new SPFieldUrlValue("/TaskPage.aspx"), Indent = 0, OrderNumber = 5 }
            });

            new DataModelConfigurationService().Install(model, "Links", web);

            var link = new NavigationRepositoryFactory().QuickLaunchModule.QuickLaunchRepository.GetByTitle(web, "Поручения");
            Assert.Equal("/TaskPage.aspx", link.LinkURL.Url);
            Assert.Equal(5, link.OrderNumber);
        }

        [Fact]
        public void SiteMapProvider_PutsLowestIndentLinksOnTopAndNestsEachOtherUnderTheNearestTopLinkBeforeIt()
        {
            var web = WebWithQuickLaunch();
            // Worked tree: "Раньше всех" (indent 1, order 1) comes before any indent-0 link, yet
            // it ends up under "Документы" together with "Приказы". "Отпуска" goes under
            // "Сотрудники".
            AddLink(web, "Раньше всех", 1, 1);
            AddLink(web, "Документы", 0, 2);
            AddLink(web, "Приказы", 1, 3);
            AddLink(web, "Сотрудники", 0, 4);
            AddLink(web, "Отпуска", 1, 5);
            HttpContext.Current = new HttpContext(new HttpRequest("default.aspx", web.Url + "/default.aspx", ""), new HttpResponse(TextWriter.Null));
            var provider = new QuickLaunchSiteMapProvider();
            provider.Initialize("QuickLaunchSiteMapProvider", new System.Collections.Specialized.NameValueCollection());

            var top = provider.GetChildNodes(provider.RootNode).Cast<System.Web.SiteMapNode>().ToList();

            Assert.Equal(new[] { "Документы", "Сотрудники" }, top.Select(n => n.Title));
            Assert.Equal(new[] { "Раньше всех", "Приказы" }, top[0].ChildNodes.Cast<System.Web.SiteMapNode>().Select(n => n.Title));
            Assert.Equal(new[] { "Отпуска" }, top[1].ChildNodes.Cast<System.Web.SiteMapNode>().Select(n => n.Title));
            // A page node that is not a quick launch link has no child nodes.
            Assert.Empty(provider.GetChildNodes(new PortalSiteMapNode(provider, "page", "/default.aspx", "Page", NodeTypes.Page)));
        }
    }
}
