/*
 * Runs the agreement solution through its own entry points on a fresh site. Feature receivers
 * install the content type, lists and templates; the _layouts pages are driven by reflection under
 * a constructed HttpContext; and the e-mail notifier writes rendered mail as files under
 * MailDrop.Folder. InstalledSite activates the site feature before the web feature, and the web
 * feature's tasks list is expected to carry the content type the site feature creates. Page<T>
 * builds a page with the controls its markup declares, and Call invokes private handlers, so tests
 * run Page_Load before any click handler, as a request would. Dispose clears HttpContext.Current,
 * which Page<T> sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI.WebControls;
using DALTEDOR.Agreement.Features.DALTEDOR.Agreement;
using DALTEDOR.Agreement.Initialization;
using DALTEDOR.Agreement.Layouts.DALTEDOR.Agreement;
using DALTEDOR.Agreement.Repository;
using DALTEDOR.Notification;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using SharePointStandIn;
using ContentTypesReceiver = DALTEDOR.Agreement.Features.DALTEDOR.Agreement.ContentTypes.DALTEDORAgreementEventReceiver;

namespace DALTEDOR.Agreement.Tests
{
    public class AgreementTests : IDisposable
    {
        /// <summary>
        /// The name of the workflow association that the settings page adds and removes; tests look
        /// the association up by this name.
        /// </summary>
        private const string WorkflowName = "Рабочий процесс согласования договоров";

        /// <summary>
        /// Runs once, before any test in the class, so the app domain data and the container are in
        /// place for every page and notifier test.
        /// </summary>
        static AgreementTests()
        {
            // the web application the _layouts pages run in (what ApplicationHost gives an ASP.NET app domain)
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // .appPath points the application's physical root at the test output directory.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            // DALTEDOR.SharePoint.Unity builds the container by convention over the loaded assemblies; under Mono that scan throws on the WF3
            // types (System.Workflow is empty there). Its registrations map each class to itself, as a bare container does.
            if (UnityLocator.GetUnityContainer(AgreementUnityConfiguration.UnityContainerName) == null)
                UnityLocator.RegisterUnityContainer(new UnityContainer(), AgreementUnityConfiguration.UnityContainerName);
        }

        /// <summary>
        /// Clearing the static context keeps one test's request from leaking into the next.
        /// </summary>
        public void Dispose() => HttpContext.Current = null;

        private static SPWeb CreateSite()
        {
            var url = "http://intranet.test/sites/agr" + Guid.NewGuid().ToString("N");
            var site = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
            // Pages and services that read SPContext.Current see this new site's root web.
            SPContext.Current = new SPContext { Web = site.RootWeb };
            return site.RootWeb;
        }

        /// <summary>Activates the site feature, then the web feature, as the solution is deployed.</summary>
        private static SPWeb InstalledSite()
        {
            var web = CreateSite();
            // Features.Add returns the feature whose properties are handed to the receiver; this
            // is the site-scoped content types feature.
            new ContentTypesReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Site.Features.Add(new Guid("c2b5aabe-722e-43f3-83ad-d75a29be572c"))));
            // This is the web-scoped feature that creates the lists, so it has to follow the
            // content types feature above.
            new DALTEDOREventReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("ca6b42d2-c13f-43c0-aa30-8e35cf8b9edd"))));
            return web;
        }

        private static IUnityContainer Container()
        {
            // The configuration must be ensured before the named container is fetched, otherwise
            // resolving EmailNotifier or the policy has no registrations to use.
            AgreementUnityConfiguration.EnsureConfigured();
            return new UnityContainerRegistration().EnsureUnityContainer(AgreementUnityConfiguration.UnityContainerName);
        }

        /// <summary>Stages A → B → C (chained backwards through PrevStage) and a process ending with C.</summary>
        private static SPListItem[] AddProcess(SPWeb web, SPUser approver)
        {
            var stages = web.Lists["Стадии согласования"];
            SPListItem previous = null;
            // The titles are created in this order, so the first stage is the lawyer's and the
            // last is the director's.
            foreach (var title in new[] { "Юрист", "Бухгалтерия", "Директор" })
            {
                var stage = stages.AddItem();
                stage["Title"] = title;
                stage["Type"] = "Последовательная";
                stage["MaxDuration"] = 3;
                stage["Users"] = new SPFieldUserValueCollection { new SPFieldUserValue(web, approver.ID, approver.Name) };
                // The first stage has no PrevStage; each later stage looks up the one created just
                // before it.
                if (previous != null) stage["PrevStage"] = new SPFieldLookupValue(previous.ID, previous.Title);
                stage.Update();
                previous = stage;
            }
            var process = web.Lists["Процессы согласования"].AddItem();
            process["Title"] = "Договор поставки";
            // The process refers only to the last stage, and the chain back to the first runs
            // through PrevStage.
            process["Stage"] = new SPFieldLookupValue(previous.ID, previous.Title);
            process.Update();
            // Index 0 is the process and index 1 the last stage; the notifier tests use index 1.
            return new[] { process, previous };
        }

        private static T Page<T>(string query) where T : new()
        {
            // The page is constructed with no current context; the request context is attached
            // only afterwards.
            HttpContext.Current = null;
            var page = new T();
            // The query string carries the page's parameters, such as ListID, so each test
            // controls them through the query argument.
            HttpContext.Current = new HttpContext(new PageRequest("/_layouts/15/DALTEDOR/Agreement/page.aspx", query));
            // as ProcessRequest does before it raises Load
            typeof(System.Web.UI.Page).GetMethod("SetContext", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { HttpContext.Current });
            // the controls the page markup declares
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType)))
                field.SetValue(page, Activator.CreateInstance(field.FieldType));
            return page;
        }


        private static void Call(object page, string method)
        {
            try
            {
                // Handlers are non-public and take (sender, EventArgs); the page itself is passed
                // as the sender.
                page.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { page, EventArgs.Empty });
            }
            catch (TargetInvocationException exception)
            {
                // Rethrows the handler's own exception with its original stack, so assertions see
                // that exception rather than TargetInvocationException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }

        [Fact]
        public void ContentTypesFeature_CreatesTheApprovalTaskContentType()
        {
            var web = CreateSite();
            // Only the site feature is activated here, so the content type is checked without the
            // web feature.
            new ContentTypesReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Site.Features.Add(new Guid("c2b5aabe-722e-43f3-83ad-d75a29be572c"))));

            var contentType = web.ContentTypes["Задача согласования"];
            Assert.NotNull(contentType);
            Assert.Equal("Задача рабочего процесса", contentType.Parent.Name);
        }

        [Fact]
        public void AgreementFeature_CreatesTheListsAndUploadsTheTemplates()
        {
            var web = InstalledSite();

            foreach (var title in new[] { "Процессы согласования", "Стадии согласования", "Задачи согласования", "История согласования" })
                Assert.NotNull(web.Lists.TryGetList(title));
            var library = web.Lists["Библиотека шаблонов согласования"];
            // Names are sorted before comparing, so upload order does not matter; all five
            // templates must be present and no others.
            Assert.Equal(new[] { "CompleteAgreementTaskTemplate.cshtml", "NewAgreementTaskTemplate.cshtml", "ProcessCompleted.cshtml", "StageChanged.cshtml", "UpdateAgreementTaskTemplate.cshtml" },
                library.RootFolder.Files.Cast<SPFile>().Select(f => f.Name).OrderBy(n => n).ToArray());
            Assert.NotNull(web.Lists["Задачи согласования"].ContentTypes["Задача согласования"]);
        }

        [Fact]
        public void AgreementSettings_SwitchesApprovalOnAndOffForAList()
        {
            var web = InstalledSite();
            var contracts = web.Lists[web.Lists.Add("Договоры", "", SPListTemplateType.GenericList)];
            var query = "ListID=" + contracts.ID;

            var page = Page<AgreementSettings>(query);
            // Page_Load runs first, as in a request, so the click handler finds the state the load
            // prepared.
            Call(page, "Page_Load");
            Call(page, "btnChangeEnabling_Click");
            // The first click turns approval on: the list gains one custom action and the workflow
            // association, then redirects to the list's settings page.
            Assert.Equal(1, contracts.UserCustomActions.Count);
            Assert.NotNull(contracts.WorkflowAssociations.GetAssociationByName(WorkflowName, null));
            Assert.Equal(web.Url + "/_layouts/15/listedit.aspx?List=" + contracts.ID, HttpContext.Current.Response.RedirectLocation);

            // A new page is built for the second request, so the button text comes from Page_Load
            // reading the list's current state.
            page = Page<AgreementSettings>(query);
            Call(page, "Page_Load");
            Assert.Equal("Выключить согласование для списка", ((Button)typeof(AgreementSettings).GetField("btnChangeEnabling", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Text);
            // The second click turns approval off again, removing both the custom action and the
            // association.
            Call(page, "btnChangeEnabling_Click");
            Assert.Equal(0, contracts.UserCustomActions.Count);
            Assert.Null(contracts.WorkflowAssociations.GetAssociationByName(WorkflowName, null));
        }

        [Fact]
        public void RunAgreement_ShowsTheProcessesAndTheStagesInOrder()
        {
            var web = InstalledSite();
            AddProcess(web, web.EnsureUser(@"CONTOSO\owner"));

            var page = Page<RunAgreement>("");
            Call(page, "Page_Load");

            var processes = (Repeater)typeof(RunAgreement).GetField("rptAgreementProcesses", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
            var stages = (Repeater)typeof(RunAgreement).GetField("rptStagesAgreement", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
            // The page offers the one process created by AddProcess.
            Assert.Equal(new[] { "Договор поставки" }, ((AgreementProcessAgreementEntity[])processes.DataSource).Select(p => p.Title));
            // The stages come out first to last even though the process refers only to the last
            // stage.
            Assert.Equal(new[] { "Юрист", "Бухгалтерия", "Директор" }, ((System.Collections.Generic.List<AgreementStagesAgreementEntity>)stages.DataSource).Select(s => s.Title));
        }

        [Fact]
        public void ProcessAgreementRunningResultsPage_StartsTheWorkflowOnEachItem()
        {
            var web = InstalledSite();
            var contracts = web.Lists[web.Lists.Add("Договоры", "", SPListTemplateType.GenericList)];
            foreach (var title in new[] { "Договор 1", "Договор 2" })
            {
                var item = contracts.AddItem();
                item["Title"] = title;
                item.Update();
            }
            // Approval is switched on first, so the list carries the workflow association the
            // results page starts.
            var settings = Page<AgreementSettings>("ListID=" + contracts.ID);
            Call(settings, "Page_Load");
            Call(settings, "btnChangeEnabling_Click");

            // The query names the list, the two items by comma-separated ID and a process by ID.
            var page = Page<ProcessAgreementRunningResultsPage>("List=" + contracts.ID + "&ID=1,2&ProcessID=1");
            Call(page, "Page_Load");

            // The list ID is written in "B" format, with braces. StartsWith is used because the
            // workflow instance ID differs on every run.
            Assert.StartsWith(web.Url + "/_layouts/15/WrkStat.aspx?List=" + contracts.ID.ToString("B") + "&WorkflowInstanceID=", HttpContext.Current.Response.RedirectLocation);
        }

        [Fact]
        public void EmailNotifier_MailsTheInitiatorWhenAStageStarts()
        {
            var web = InstalledSite();
            var initiator = web.EnsureUser(@"CONTOSO\owner");
            var stageItem = AddProcess(web, initiator)[1];
            var container = Container();
            // A fresh mail folder means the single file read below can only be this notification.
            MailDrop.Folder = Path.Combine(Path.GetTempPath(), "agr-mail-" + Guid.NewGuid().ToString("N"));

            // as AgreementWorkflow.stageStarted_ExecuteCode builds it
            var context = new NotificationContext { Web = web, Site = web.Site };
            // CurrentEntity is the last stage, loaded by its item ID, so its title becomes part of
            // the subject.
            context.CurrentEntity = new AgreementModule().StagesAgreementRepository.GetEntityById(web, stageItem.ID);
            // The custom object keys are the names the mail template reads; the dates give the
            // term line checked below.
            context.CustomObjects.Add("Initiator", initiator);
            context.CustomObjects.Add("StartDay", new DateTime(2026, 12, 1));
            context.CustomObjects.Add("EndDay", new DateTime(2026, 12, 4));
            context.CustomObjects.Add("WorkflowUrl", web.Url + "/_layouts/15/WrkStat.aspx");
            context.EventType = "Началась стадия согласования";
            // The policy is resolved by name from the same container as the notifier.
            container.Resolve<EmailNotifier>().Notify(container.Resolve<NotificationPolicy>(AgreementUnityConfiguration.AgreementNotificationPolicyName), context, null, "", null);

            var mail = File.ReadAllText(Directory.GetFiles(MailDrop.Folder).Single());
            Assert.Contains("to: owner@contoso.test", mail);
            Assert.Contains("subject: Началась стадия согласования: Директор", mail);
            // ToShortDateString depends on the current culture, so the expectation uses the same
            // call and holds in any culture.
            Assert.Contains("Срок: с " + new DateTime(2026, 12, 1).ToShortDateString() + " по " + new DateTime(2026, 12, 4).ToShortDateString(), mail);
            Assert.Contains("<a href=\"" + web.Url + "/_layouts/15/WrkStat.aspx\">", mail);
        }
    
        [Fact]
        public void EmailNotifier_SkipsAnAddresseeWithoutEmailUnlessTheSettingSaysFalse()
        {
            var web = InstalledSite();
            var user = web.EnsureUser(@"CONTOSO\nomail");
            var stageItem = AddProcess(web, user)[1];
            var notifier = Container().Resolve<EmailNotifier>();
            var policy = Container().Resolve<NotificationPolicy>(AgreementUnityConfiguration.AgreementNotificationPolicyName);
            MailDrop.Folder = Path.Combine(Path.GetTempPath(), "agr-mail-" + Guid.NewGuid().ToString("N"));
            var context = new NotificationContext { Web = web, Site = web.Site, EventType = "Завершен процесс согласования" };
            // ID 1 is the process AddProcess has just added to this new site's process list.
            context.CurrentEntity = new AgreementModule().ProcessAgreementRepository.GetEntityById(web, 1);
            context.CustomObjects.Add("Initiator", user);

            // With the default setting, an addressee without e-mail is skipped: no mail file
            // appears, and the folder may not even exist.
            notifier.Notify(policy, context, null, "", null);
            Assert.False(Directory.Exists(MailDrop.Folder) && Directory.GetFiles(MailDrop.Folder).Any());

            // IgnoreEmptyEmail is a string, so it is set to bool.FalseString ("False") rather than
            // a bool.
            notifier.IgnoreEmptyEmail = bool.FalseString;
            Assert.Throws<ApplicationException>(() => notifier.Notify(policy, context, null, "", null));
        }

        [Fact]
        public void NustacheEngine_RendersAMustacheTemplate()
        {
            // in a domain of its own: the Mustache package's dependencies, once loaded, break Razor's compilation of templates
            var domain = AppDomain.CreateDomain("mustache", null, AppDomain.CurrentDomain.SetupInformation);
            // The lambda runs inside the new domain, so the rendered text is handed back as a
            // string through SetData and GetData.
            domain.DoCallBack(() =>
            {
                ITemplateEngine engine = new DALTEDOR.Notification.NustacheAdapter.NustacheEngine();
                // Triple braces render Subject unescaped, which is why the expected output keeps
                // the <b> tags.
                AppDomain.CurrentDomain.SetData("text", engine.Parse("Тема: {{{Subject}}}", new NotificationReportDataModel(null, new NotificationContext(), "Договор <b>1</b>")));
            });
            Assert.Equal("Тема: Договор <b>1</b>", domain.GetData("text"));
            // Unloading releases the Mustache package's assemblies together with the domain.
            AppDomain.Unload(domain);
        }
}
}
