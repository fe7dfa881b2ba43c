using System;
using System.IO;
using System.Linq;
using System.Threading;
using Daltedor.TaskExecution.BL;
using Daltedor.TaskExecution.Core;
using Daltedor.TaskExecution.Initialization;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebPartPages;
using SharePointStandIn;
using DepartmentReceiver = Daltedor.TaskExecution.Features.Daltedor.TaskExecution.InstallTasksOnDepartmentSite.DaltedorTaskExecutionEventReceiver;
using JobsReceiver = Daltedor.TaskExecution.Features.Daltedor.TaskExecution.Jobs.DaltedorTaskExecutionEventReceiver;
using SetupReceiver = Daltedor.TaskExecution.Features.Daltedor.TaskExecution.SetupSolution.DaltedorTaskExecutionEventReceiver;

namespace Daltedor.TaskExecution.Tests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so the constructor and Dispose bracket each
    /// test, while the static constructor runs once before the first one.
    /// </summary>
    public class TaskExecutionTests : IDisposable
    {
        /// <summary>
        /// Path under the test output folder where the feature files are copied; InstalledSite
        /// joins it with the Jobs feature folder to find the notification templates.
        /// </summary>
        private const string Features = "TEMPLATE/FEATURES/";
        /// <summary>
        /// Full type name of the list event receiver; the assembly name is passed separately when
        /// it is registered on the task list.
        /// </summary>
        private const string ReceiverClass = "Daltedor.TaskExecution.TaskExecutionListEventReceiver.TaskExecutionListEventReceiver";

        /// <summary>
        /// The null check keeps a container that is already registered under the solution's name,
        /// so a second run in the same AppDomain does not replace it.
        /// </summary>
        static TaskExecutionTests()
        {
            // DALTEDOR.SharePoint.Unity builds a missing container by convention over the loaded assemblies; its registrations map each class to
            // itself, as a bare container does (the host registers it the same way).
            if (UnityLocator.GetUnityContainer(TaskExecutionConstants.UnityContainerName) == null)
                UnityLocator.RegisterUnityContainer(new UnityContainer(), TaskExecutionConstants.UnityContainerName);
        }

        public TaskExecutionTests()
        {
            // A fresh folder name per test keeps one test's mail apart from another's; the folder
            // is not created here, which is why Mail checks whether it exists before reading.
            MailDrop.Folder = Path.Combine(Path.GetTempPath(), "te-mail-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Clears the acting user so that a login set by one test does not carry into the next.
        /// </summary>
        public void Dispose() => CurrentUser.Login = null;

        /// <summary>A site whose root web holds the tasks (SetupSolution, with the receivers its element registers), and
        /// three users with mail: ivanov, petrov and sidorov.</summary>
        private static SPWeb InstalledSite()
        {
            CurrentUser.Login = null;
            // A unique URL on every call gives each test its own site collection, and so its own
            // lists, users and mail filter.
            var url = "http://intranet.test/sites/te" + Guid.NewGuid().ToString("N");
            var site = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
            var web = site.RootWeb;
            // Makes this web the context web before the feature receiver runs and before any item
            // is added.
            SPContext.Current = new SPContext { Web = web };
            foreach (var name in new[] { "ivanov", "petrov", "sidorov" })
                web.SiteUsers.Add(@"CONTOSO\" + name, name + "@contoso.test", name, "");
            // Activating SetupSolution creates the lists that are looked up by title below, and
            // sets the web URL property that the first test checks.
            new SetupReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("3c0e5f0a-6d1b-4a53-9d7e-2f4b8a1c6e01"))));
            var tasks = web.Lists["Поручения"];
            // Registered by hand for each of these five event types; the splitting, permission
            // checks and mail that the tests expect depend on these receivers being attached.
            foreach (var type in new[] { SPEventReceiverType.ItemAdding, SPEventReceiverType.ItemUpdating, SPEventReceiverType.ItemDeleting, SPEventReceiverType.ItemAdded, SPEventReceiverType.ItemUpdated })
                tasks.EventReceivers.Add(type, "Daltedor.TaskExecution", ReceiverClass);
            var templates = web.Lists["Шаблоны оповещений для задач"].RootFolder;
            // Copies every .cshtml template from the Jobs feature folder of the build output into
            // the templates library, overwriting any file with the same name.
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Features + "Daltedor.TaskExecution_Jobs/TaskNotificationTemplates"), "*.cshtml"))
                templates.Files.Add(Path.GetFileName(file), File.ReadAllBytes(file), true);
            return web;
        }

        private static SPUser User(SPWeb web, string name) => web.SiteUsers[@"CONTOSO\" + name];

        /// <summary>
        /// AssignedTo is built in the multi-user form "id;#name;#id;#name". For example, ivanov
        /// with ID 7 and petrov with ID 9 give "7;#ivanov;#9;#petrov". With no users the string is
        /// empty. When dueDate is null, DueDate is not set.
        /// </summary>
        private static SPListItem AddTask(SPWeb web, string title, DateTime? dueDate, params SPUser[] assignees)
        {
            var item = web.Lists["Поручения"].AddItem();
            item["Title"] = title;
            item["TaskCreated"] = DateTime.Today;
            if (dueDate != null) item["DueDate"] = dueDate.Value;
            item["AssignedTo"] = new SPFieldUserValueCollection(web, string.Join(";#", assignees.Select(u => u.ID + ";#" + u.Name))).ToString();
            item.Update();
            return item;
        }

        /// <summary>The mail dropped so far from the web's site (sent asynchronously: waits for the expected count; mail
        /// that an earlier test sent late may land in this test's folder too).</summary>
        private static string[] Mail(SPWeb web, int expected)
        {
            // Rereads the folder every 100 ms and returns as soon as at least the expected count
            // has arrived, so extra messages can come back too. After 100 waits, about ten
            // seconds, it returns whatever it has, even if that is fewer than expected.
            for (var i = 0; ; i++)
            {
                // File names are sorted so that repeated reads return the messages in a stable
                // order.
                var mail = Directory.Exists(MailDrop.Folder) ? Directory.GetFiles(MailDrop.Folder).OrderBy(f => f).Select(File.ReadAllText)
                    .Where(m => m.Contains("x-sharepoint-web: " + web.Site.Url)).ToArray() : new string[0];
                if (mail.Length >= expected || i == 100) return mail;
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void SetupInstallsTheListsAndTheDepartmentPageGetsTheTaskView()
        {
            var web = InstalledSite();
            // The setup stores the tasks web's server-relative URL in the root web's property bag.
            Assert.Equal(web.ServerRelativeUrl, web.Site.RootWeb.Properties[TaskExecutionConstants.TaskExecutionWebUrlKey]);
            // The setup seeds five rows in the status-change rules list.
            Assert.Equal(5, web.Lists["Правила смены статуса задач"].Items.Count);

            var department = web.Webs.Add("hr", "Отдел кадров", "", 1049, "STS#0", false, false);
            // A minimal web part page with a single zone named Left, so the department feature has
            // a page to place the task view on.
            department.Files.Add("default.aspx", System.Text.Encoding.UTF8.GetBytes("<%@ Page Inherits=\"Microsoft.SharePoint.WebPartPages.WebPartPage, Microsoft.SharePoint\" %>\n<WebPartPages:WebPartZone runat=\"server\" ID=\"Left\" />"), true);
            new DepartmentReceiver().FeatureActivated(new SPFeatureReceiverProperties(department.Features.Add(new Guid("5e9b1c47-2a8d-4f6e-b3c0-7d4a1e8f9c03"))));

            using (var manager = department.GetFile("default.aspx").GetLimitedWebPartManager(System.Web.UI.WebControls.WebParts.PersonalizationScope.Shared))
            {
                // The department feature records the ID of the view web part it adds in the web's
                // tasklistviewwebpartid property; Single fails if it is absent or duplicated.
                var view = manager.WebParts.OfType<XsltListViewWebPart>().Single(wp => wp.ID == department.Properties["tasklistviewwebpartid"]);
                Assert.Equal("Поручения", view.Title);
                Assert.Equal(";;;;Отдел кадров - сотрудники", view.AuthorizationFilter);
            }
        }

        [Fact]
        public void ATaskForTwoAssigneesBecomesOneTaskEachAndEachIsMailed()
        {
            var web = InstalledSite();
            AddTask(web, "Отчёт за квартал", DateTime.Today.AddDays(10), User(web, "ivanov"), User(web, "petrov"));

            // Ordered by ID so that the original item comes first and the split-off copy second,
            // matching the assignee order expected below.
            var items = web.Lists["Поручения"].Items.Cast<SPListItem>().OrderBy(i => i.ID).ToArray();
            Assert.Equal(2, items.Length);
            Assert.Equal(new[] { User(web, "ivanov").ID, User(web, "petrov").ID },
                items.Select(i => new SPFieldUserValueCollection(web, i["AssignedTo"].ToString()).Single().LookupId));
            // Each split task's TaskChainIds holds its own ID followed by a semicolon.
            Assert.Equal(new[] { items[0].ID + ";", items[1].ID + ";" }, items.Select(i => (string)i["TaskChainIds"]));
            // the first task keeps one of its assignees as it is split: no mail of a changed assignee follows
            Thread.Sleep(1000);
            // The wait above gives any stray extra mail time to land, so the exact count of two
            // catches it.
            var mail = Mail(web, 2);
            Assert.Equal(2, mail.Length);
            Assert.Contains(mail, m => m.Contains("to: ivanov@contoso.test") && m.Contains("Вам назначена задача «Отчёт за квартал»") && m.Contains("DispForm.aspx?ID=" + items[0].ID));
            Assert.Contains(mail, m => m.Contains("to: petrov@contoso.test") && m.Contains("Вам назначена задача «Отчёт за квартал»") && m.Contains("DispForm.aspx?ID=" + items[1].ID));
        }

        [Fact]
        public void AStatusChangeByAnotherUserOfATaskWithoutAssigneeIsMailedToTheAuthor()
        {
            var web = InstalledSite();
            var item = web.Lists["Поручения"].AddItem();
            item["Title"] = "Без исполнителя";
            item["TaskCreated"] = DateTime.Today;
            // No AssignedTo is set, so the author is the only recipient left for the status mail.
            item.Update();

            // The status edit is made as petrov, who did not create the task.
            CurrentUser.Login = @"CONTOSO\petrov";
            var task = web.Lists["Поручения"].GetItemById(item.ID);
            task["Status"] = "В работе";
            task.Update();

            Assert.Contains(Mail(web, 1), m => m.Contains("to: owner@contoso.test") && m.Contains("Изменился статус задачи «Без исполнителя»"));
        }

        [Fact]
        public void OnlyTheAuthorTheAssigneeOrAnAdministratorMayChangeATask()
        {
            var web = InstalledSite();
            var task = AddTask(web, "Проверить договор", DateTime.Today.AddDays(5), User(web, "ivanov"));

            CurrentUser.Login = @"CONTOSO\petrov";
            task = web.Lists["Поручения"].GetItemById(task.ID);
            task["Title"] = "Другое";
            // petrov is neither the author nor the assignee, so Update throws with the receiver's
            // refusal message.
            var refused = Assert.ThrowsAny<Exception>(() => task.Update());
            Assert.Contains("Вы не можете изменить эту задачу", refused.Message);

            CurrentUser.Login = @"CONTOSO\ivanov";
            task = web.Lists["Поручения"].GetItemById(task.ID);
            task["Status"] = "В работе";
            task.Update();
            Assert.Equal("В работе", web.Lists["Поручения"].GetItemById(task.ID)["Status"]);
            // Waits for two messages: the assignment mail to ivanov and this status-change mail to
            // the owner.
            Assert.Contains(Mail(web, 2), m => m.Contains("to: owner@contoso.test") && m.Contains("Изменился статус задачи «Проверить договор»"));

            // a later edit that changes neither status nor assignee is not mailed again
            task = web.Lists["Поручения"].GetItemById(task.ID);
            task["Body"] = "Замечания отправлены";
            task.Update();
            Thread.Sleep(1000);
            // After a second's wait, still exactly two messages shows that the Body-only edit sent
            // nothing.
            Assert.Equal(2, Mail(web, 2).Length);
        }

        [Fact]
        public void TheDailyJobMailsOverdueAndDueSoonTasksUnderTheirOwnSubjects()
        {
            var web = InstalledSite();
            // Activating the Jobs feature registers the daily job in the web application, with
            // this web's URL stored in its properties.
            new JobsReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("b7a4d2e9-0c3f-4e8a-8d15-6f2c9e0a4b02"))));
            // Two days past due makes it overdue; the next task, due in three days, falls within
            // the week; the one due in thirty days falls in neither and gets no mail.
            var overdueTask = AddTask(web, "Просроченная", DateTime.Today.AddDays(-2), User(web, "ivanov"));
            var dueSoonTask = AddTask(web, "Скоро срок", DateTime.Today.AddDays(3), User(web, "petrov"));
            AddTask(web, "Не скоро", DateTime.Today.AddDays(30), User(web, "sidorov"));
            // Waits for the three assignment mails, then deletes the folder so that only the job's
            // mail is counted afterwards.
            Mail(web, 3);
            Directory.Delete(MailDrop.Folder, true);

            var job = web.Site.WebApplication.JobDefinitions.Cast<SPJobDefinition>().Single(j => j.Title == TaskStateCheckingJob.JobTitle);
            Assert.Equal(web.Url, job.Properties["WebUrl"]);
            // Runs the job synchronously in this process; the new Guid is passed as the target
            // instance ID.
            job.Execute(Guid.NewGuid());

            var mail = Mail(web, 2);
            Assert.Equal(2, mail.Length);
            var overdue = mail.Single(m => m.Contains("to: ivanov@contoso.test"));
            Assert.Contains("subject: Исполнение поручений. Имеются просроченные задачи", overdue);
            Assert.Contains("DispForm.aspx?ID=" + overdueTask.ID, overdue);
            var dueSoon = mail.Single(m => m.Contains("to: petrov@contoso.test"));
            Assert.Contains("subject: Исполнение поручений. Истекает срок завершения задач", dueSoon);
            Assert.Contains("DispForm.aspx?ID=" + dueSoonTask.ID, dueSoon);
        }

        [Fact]
        public void TheDailyJobListsAnOverdueTaskOnlyAsOverdue()
        {
            var web = InstalledSite();
            new JobsReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("b7a4d2e9-0c3f-4e8a-8d15-6f2c9e0a4b02"))));
            AddTask(web, "Просроченная", DateTime.Today.AddDays(-2), User(web, "ivanov"));
            Mail(web, 1);
            Directory.Delete(MailDrop.Folder, true);

            web.Site.WebApplication.JobDefinitions.Cast<SPJobDefinition>().Single(j => j.Title == TaskStateCheckingJob.JobTitle).Execute(Guid.NewGuid());

            var mail = Assert.Single(Mail(web, 1));
            Assert.Contains("Просроченные задачи:", mail);
            // An overdue task must not appear again in the due-within-a-week section.
            Assert.DoesNotContain("Задачи со сроком не позже чем через неделю", mail);
        }

        [Fact]
        public void TheServiceChecksTheGroupAndChangesStatusByTheRules()
        {
            var web = InstalledSite();
            // A group named after the site title plus " - сотрудники", with ivanov as its only
            // added member, so that the membership check can succeed for him and fail for petrov.
            web.SiteGroups.Add("Портал - сотрудники", web.Site.Owner, User(web, "ivanov"), "");
            var task = AddTask(web, "Подготовить приказ", DateTime.Today.AddDays(5), User(web, "ivanov"));
            CurrentUser.Login = @"CONTOSO\ivanov";
            SPContext.Current = new SPContext { Web = web };
            var service = new TaskExecutionService();

            Assert.Contains("\"result\":\"True\"", service.CheckUserInGroup(web.Url));
            CurrentUser.Login = @"CONTOSO\petrov";
            Assert.Contains("\"result\":\"False\"", service.CheckUserInGroup(web.Url));
            // petrov is not in the group and not assigned, so Accept is refused.
            Assert.Contains("Невозможно изменить статус задачи", service.ChangeTaskStatus(web.Url, "Accept", new[] { task.ID.ToString() }, ""));

            CurrentUser.Login = @"CONTOSO\ivanov";
            Assert.Contains("\"result\":\"OK\"", service.ChangeTaskStatus(web.Url, "Accept", new[] { task.ID.ToString() }, "Принято"));
            var accepted = web.Lists["Поручения"].GetItemById(task.ID);
            // Accept moves the task to "В работе", and the comment is recorded in ExecutionNote.
            Assert.Equal("В работе", accepted["Status"]);
            Assert.Contains("Принято", (string)accepted["ExecutionNote"]);
            // Once the task is in work, Redirect is refused because of its status.
            Assert.Contains("Невозможно переназначить поручения из-за их статуса", service.ChangeTaskStatus(web.Url, "Redirect", new[] { task.ID.ToString() }, ""));
        }

        [Fact]
        public void RedirectingTasksKeepsTheCommentOnThem()
        {
            var web = InstalledSite();
            var task = AddTask(web, "Согласовать смету", DateTime.Today.AddDays(5), User(web, "ivanov"));
            // The status the task was given on creation, kept to show that Redirect leaves it
            // unchanged.
            var status = web.Lists["Поручения"].GetItemById(task.ID)["Status"];
            SPContext.Current = new SPContext { Web = web };

            Assert.Contains("\"result\":\"OK\"", new TaskExecutionService().ChangeTaskStatus(web.Url, "Redirect", new[] { task.ID.ToString() }, "Передано в юридический отдел"));

            var redirected = web.Lists["Поручения"].GetItemById(task.ID);
            Assert.Contains("Передано в юридический отдел", (string)redirected["ExecutionNote"]);
            Assert.Equal(status, redirected["Status"]);
        }
    }
}
