/*
 * Checks the page that the office documents "Tasks" feature sets up on a subweb: its list view web
 * part shows the "Поручения" list of the root web, and a quick launch link leads to the page. The
 * task setup feature runs on the root web first so that list exists. Next the subweb gets the
 * navigation feature and a copy of TaskPage.aspx from the build output. Only then does the page
 * feature's receiver run, because it configures the web parts of a page that must already be
 * there.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using DALTEDOR.Navigation.Repository;
using TaskPageReceiver = DALTEDOR.OfficeDocuments.Features.DALTEDOR.OfficeDocuments.Tasks.DALTEDOROfficeDocumentsEventReceiver;
using TasksSetupReceiver = Daltedor.TaskExecution.Features.Daltedor.TaskExecution.SetupSolution.DaltedorTaskExecutionEventReceiver;

namespace DALTEDOR.OfficeDocuments.Tests
{
    public class TaskPageTests
    {
        [Fact]
        public void TaskPage_ShowsTheTaskListAndIsLinkedFromTheQuickLaunch()
        {
            // the tasks on the root web (task execution's SetupSolution), the office on a subweb with the quick launch (Navigation)
            var root = OfficeDocumentsTests.CreateWeb();
            new TasksSetupReceiver().FeatureActivated(new SPFeatureReceiverProperties(root.Features.Add(new Guid("3c0e5f0a-6d1b-4a53-9d7e-2f4b8a1c6e01"))));
            var web = root.Webs.Add("office", "Канцелярия", "", 1049, "STS#0", false, false);
            // CreateWeb left the context on the root web; it is moved to the subweb so the
            // navigation and page receivers act on the office web.
            SPContext.Current = new SPContext { Web = web };
            new DALTEDOR.Navigation.Features.DALTEDOR.Navigation.DALTEDOREventReceiver().FeatureActivated(
                new SPFeatureReceiverProperties(web.Features.Add(new Guid("be6c7609-c997-4721-b97f-015a094277d9"))));
            // the page, as the feature's module puts it
            web.Files.Add("TaskPage.aspx", File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "TEMPLATE/FEATURES/DALTEDOR.OfficeDocuments_DALTEDOR.OfficeDocuments.Tasks/TaskPage/TaskPage.aspx")), true);

            new TaskPageReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("4971e27c-cc20-4b49-a683-c7ce608e5006"))));

            using (var manager = web.GetLimitedWebPartManager("TaskPage.aspx", PersonalizationScope.Shared))
            {
                var view = manager.WebParts.OfType<XsltListViewWebPart>().Single();
                // ListName holds the list's ID as a string, and it must be the root web's list,
                // not one on the subweb.
                Assert.Equal(root.Lists["Поручения"].ID, new Guid(view.ListName));
                // The whole filter string is compared; it contains the title the subweb was given
                // above.
                Assert.Equal(";;;;Канцелярия - сотрудники", view.AuthorizationFilter);
            }
            Assert.Contains(new NavigationRepositoryFactory().QuickLaunchModule.QuickLaunchRepository.GetAllEntities(web, false),
                l => l.Title == "Поручения" && l.LinkURL.Url == "/office/TaskPage.aspx");
        }
    }
}
