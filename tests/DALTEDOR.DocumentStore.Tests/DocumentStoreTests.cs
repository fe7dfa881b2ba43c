/*
 * Builds a root web with a central store subweb "DocumentsStore" and a department subweb that has
 * the quick launch and the internal documents feature. The tests then check the library, its entry
 * in the root web's "DocStoreSites" list, copying of public files into the store, and the quick
 * launch links made from library folders. Department activates the store's feature before the
 * department web is created. The QuickLaunch helper turns the menu into "indent title" strings
 * sorted by OrderNumber, so a whole menu can be compared as one array.
 */
using System;
using System.Linq;
using System.Text;
using DALTEDOR.Navigation.Repository;
using DALTEDOR.Navigation.Tests;
using Microsoft.SharePoint;
using InternalDocumentsFeature = DALTEDOR.DocumentStore.Features.DALTEDOR.Documents.InternalDocuments.DALTEDORDocumentsEventReceiver;
using DocumentStoreFeature = DALTEDOR.DocumentStore.Features.DALTEDOR.Documents.DocumentStore.DALTEDORDocumentsEventReceiver;

// The stand-in's SPContext.Current and HttpContext.Current are shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DALTEDOR.DocumentStore.Tests
{
    public class DocumentStoreTests
    {
        /// <summary>
        /// Adds the feature to the web's collection and calls the receiver's FeatureActivated with
        /// it directly, as activation would.
        /// </summary>
        private static void Activate(SPWeb web, SPFeatureReceiver receiver, string id) =>
            receiver.FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid(id))));

        /// <summary>The root web with the central store on subweb DocumentsStore, and a department web with its quick launch and library.</summary>
        private static SPWeb Department(out SPWeb store)
        {
            var root = NavigationTests.CreateWeb();
            store = root.Webs.Add("DocumentsStore", "Документы", "", 1049, "STS#0", false, false);
            Activate(store, new DocumentStoreFeature(), "a2f47f75-e489-40a3-befc-c79c6143c00b");
            var department = root.Webs.Add("Dept", "Отдел кадров", "", 1049, "STS#0", false, false);
            new DALTEDOR.Navigation.Features.DALTEDOR.Navigation.DALTEDOREventReceiver().FeatureActivated(
                new SPFeatureReceiverProperties(department.Features.Add(new Guid("be6c7609-c997-4721-b97f-015a094277d9"))));
            Activate(department, new InternalDocumentsFeature(), "58b8a6fb-2a53-443f-b130-94b4d85271c1");
            return department;
        }

        /// <summary>
        /// The library is found by its URL, not its title.
        /// </summary>
        private static SPList Library(SPWeb web) => web.GetList(web.ServerRelativeUrl + "/InternalDocuments");

        /// <summary>
        /// For example, a link "2026" at indent 1 becomes "1 2026".
        /// </summary>
        private static string[] QuickLaunch(SPWeb web) => new NavigationRepositoryFactory().QuickLaunchModule.QuickLaunchRepository.GetAllEntities(web, false)
            .OrderBy(l => l.OrderNumber).Select(l => l.Indent + " " + l.Title).ToArray();

        [Fact]
        public void InternalDocumentsFeature_MakesTheLibraryWithItsReceiverLinkAndRegistration()
        {
            var web = Department(out _);

            var library = Library(web);
            Assert.Equal("Внутренние документы", library.Title);
            Assert.True(library.Fields.ContainsField("IsPublic"));
            Assert.Contains(library.EventReceivers.Cast<SPEventReceiverDefinition>(), r => r.Type == SPEventReceiverType.ItemDeleted
                && r.Class == "DALTEDOR.DocumentStore.InternalDocumentEventReceiver.InternalDocumentEventReceiver");
            Assert.Equal(new[] { "0 Внутренние документы" }, QuickLaunch(web));
            // The registration list lives under the root web. TrimEnd('/') avoids a double slash
            // if the root's server-relative URL is "/". Single() requires exactly one registered
            // entry.
            var site = web.Site.RootWeb.GetList(web.Site.RootWeb.ServerRelativeUrl.TrimEnd('/') + "/Lists/DocStoreSites").Items.Cast<SPListItem>().Single();
            Assert.Equal(web.ServerRelativeUrl, site["WebUrl"]);
            Assert.Equal("InternalDocuments", site["ListInternalName"]);
        }

        [Fact]
        public void InternalDocumentsFeature_SetsTheScriptLinkOfTheLibrarysListView()
        {
            var web = Department(out _);

            using (var manager = web.GetFile("InternalDocuments/Forms/AllItems.aspx").GetLimitedWebPartManager(System.Web.UI.WebControls.WebParts.PersonalizationScope.Shared))
            {
                var view = manager.WebParts.OfType<Microsoft.SharePoint.WebPartPages.XsltListViewWebPart>().Single(p => p.Title == "Внутренние документы");
                // Only checks that a JSLink is set; its value is not compared.
                Assert.False(string.IsNullOrEmpty(view.JSLink));
            }
        }

        [Fact]
        public void PublicDocument_IsCopiedUnderTheDepartmentInTheStoreAndRemovedWhenUnpublished()
        {
            var web = Department(out var store);
            var library = Library(web);
            library.RootFolder.SubFolders.Add("Приказы");
            var file = web.GetFolder("InternalDocuments/Приказы").Files.Add("p1.txt", Encoding.UTF8.GetBytes("Приказ 1"), true);
            var item = library.GetItemById(file.Item.ID);

            // Making the file public copies it into the store, under a folder named for the
            // department web's title "Отдел кадров" and keeping the library's folder path.
            item["IsPublic"] = true;
            item.Update();
            var copy = store.GetFile("DocumentStore/Отдел кадров/Приказы/p1.txt");
            Assert.Equal("Приказ 1", Encoding.UTF8.GetString(copy.OpenBinary()));

            item = library.GetItemById(file.Item.ID);
            // Making it non-public again removes the copy, and also the department folder, which
            // is now empty.
            item["IsPublic"] = false;
            item.Update();
            Assert.False(store.GetFile("DocumentStore/Отдел кадров/Приказы/p1.txt").Exists);
            Assert.False(store.GetFolder("DocumentStore/Отдел кадров").Exists);
        }

        [Fact]
        public void DepartmentFolders_AreMirroredIntoTheQuickLaunchAndTheLastRemainingOneShownAfterADelete()
        {
            var web = Department(out _);
            var library = Library(web);
            library.RootFolder.SubFolders.Add("Положения");
            library.RootFolder.SubFolders.Add("Приказы");
            web.GetFolder("InternalDocuments/Приказы").SubFolders.Add("2026");
            // Top-level folders get indent 0 and a subfolder gets indent 1. Only "Приказы", the
            // top-level folder added last, has a link, even though "Положения" was added first.
            Assert.Equal(new[] { "0 Внутренние документы", "0 Приказы", "1 2026" }, QuickLaunch(web));

            // Deleting "Приказы" removes its link and its subfolder's link, and the remaining
            // top-level folder "Положения" gets a link instead.
            web.GetFolder("InternalDocuments/Приказы").Item.Delete();

            Assert.Equal(new[] { "0 Внутренние документы", "0 Положения" }, QuickLaunch(web));

            // Only a deleted folder changes the folder links: a file leaves the manual link, a sub-folder takes its own link.
            web.GetFolder("InternalDocuments/Положения").SubFolders.Add("2025");
            // A manual link with OrderNumber 10 sorts after any folder links, and it must survive
            // the deletes below.
            new NavigationRepositoryFactory().QuickLaunchModule.QuickLaunchRepository.Add(new QuickLaunchQuickLaunchEntity
                { Title = "Справочник", LinkURL = new SPFieldUrlValue("/Dept/Справочник.aspx"), Indent = 1, OrderNumber = 10 }, web);
            // The file is added and deleted at once; the delete must leave the manual link and the
            // folder links as they are.
            library.RootFolder.Files.Add("readme.txt", Encoding.UTF8.GetBytes("Прочтите"), true).Item.Delete();
            Assert.Equal(new[] { "0 Внутренние документы", "0 Положения", "1 2025", "1 Справочник" }, QuickLaunch(web));
            // Deleting the subfolder removes only its own link. The parent's link and the manual
            // link stay.
            web.GetFolder("InternalDocuments/Положения/2025").Item.Delete();
            Assert.Equal(new[] { "0 Внутренние документы", "0 Положения", "1 Справочник" }, QuickLaunch(web));
        }
    }
}
