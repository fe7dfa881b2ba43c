/*
 * Tests the support request feature end to end on a freshly created site. Install activates the
 * feature and wires the request list's receivers, AddRequest files a request as an ordinary user,
 * and Mail reads the messages written to a per-test folder. The current login is static state
 * shared by all of these: AddRequest leaves it on the requester, a test switches it to the owner
 * to act as staff, and Dispose clears it so the next test starts with no login.
 */
using System;
using System.IO;
using System.Linq;
using DALTEDOR.OrderToSupport.Features.DALTEDOR.Typical.Support;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using SharePointStandIn;

namespace DALTEDOR.OrderStationery.Tests
{
    public class OrderToSupportTests : IDisposable
    {
        private const string StaffGroup = "Служба поддержки - сотрудники";

        public OrderToSupportTests()
        {
            // xUnit builds a new instance for each test, so every test gets its own empty mail
            // folder and Mail sees only the messages that test caused.
            MailDrop.Folder = Path.Combine(Path.GetTempPath(), "support-mail-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose() => CurrentUser.Login = null;

        /// <summary>The support feature activated on a new site (its receiver, then the request receiver it registers), with a
        /// staff member (the owner) in the staff group and a user who asks for help.</summary>
        private static SPWeb Install()
        {
            // A unique host name keeps each test's site apart from every other test's.
            var url = "http://h" + Guid.NewGuid().ToString("N") + ".test";
            var web = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test").RootWeb;
            SPContext.Current = new SPContext { Web = web };
            new DALTEDORTypicalEventReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("2ad044fd-1d10-44a9-a268-fc88622c4e6c"))));
            var requests = web.Lists["Заявки на поддержку"];
            // Binds the request receiver to the added, updating and deleting events of the
            // requests list, naming it by assembly and type full name.
            foreach (var type in new[] { SPEventReceiverType.ItemAdded, SPEventReceiverType.ItemUpdating, SPEventReceiverType.ItemDeleting })
                requests.EventReceivers.Add(type, "DALTEDOR.OrderToSupport", typeof(OrderToSupport.OrderToSupportReceiver.OrderToSupportReceiver).FullName);
            // Only the owner joins the staff group; the second user added below stays an ordinary
            // site user, which the refused status change relies on.
            web.SiteGroups[StaffGroup].AddUser(web.EnsureUser(@"CONTOSO\owner"));
            web.SiteUsers.Add(@"CONTOSO\ivanov", "ivanov@contoso.test", "Иванов", "");
            return web;
        }

        private static SPListItem AddRequest(SPWeb web)
        {
            // The login is switched before any item is created, so the priority and the request
            // are both made by the requester, and it stays on the requester after return.
            CurrentUser.Login = @"CONTOSO\ivanov";
            // The priority is saved first because the request's Priority lookup needs its ID.
            var priority = web.Lists["Приоритет"].AddItem();
            priority["Title"] = "Срочно";
            priority.Update();
            var request = web.Lists["Заявки на поддержку"].AddItem();
            request["Title"] = "Не печатает принтер";
            request["Task_Description"] = "Принтер в 204";
            request["Input_Data"] = "HP";
            request["Priority"] = new SPFieldLookupValue(priority.ID, "Срочно");
            request.Update();
            return request;
        }

        /// <summary>
        /// Returns an empty array while no mail has been written and the folder does not exist yet;
        /// files are read in path order.
        /// </summary>
        private static string[] Mail() => Directory.Exists(MailDrop.Folder) ? Directory.GetFiles(MailDrop.Folder).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];

        private static void SetStatus(SPWeb web, int id, string status)
        {
            // Each call reloads the item by ID and saves a fresh copy under whatever login is
            // current, which decides whether the update is accepted.
            var item = web.Lists["Заявки на поддержку"].GetItemById(id);
            item["Status"] = status;
            item.Update();
        }

        [Fact]
        public void SupportFeature_InstallsTheListsTheMailTemplatesAndThePermissions()
        {
            var web = Install();

            Assert.True(web.GetFile("SupportTemplateLibrary/NewOrderTemplate.cshtml").Exists);
            var requests = web.Lists["Заявки на поддержку"];
            Assert.Equal("Создана", requests.Fields.GetFieldByInternalName("Status").DefaultValue);
            Assert.Contains(web.Lists["Приоритет"].RoleAssignments.Cast<SPRoleAssignment>(), a => a.Member.Name == StaffGroup);
        }

        [Fact]
        public void NewRequest_MailsTheStaff()
        {
            var web = Install();

            var request = AddRequest(web);

            // Single requires that a new request produces exactly one message, and it goes to the
            // staff group's only member.
            var mail = Mail().Single();
            Assert.Contains("owner@contoso.test", mail);
            Assert.Contains("Заявка в службу поддержки №" + request.ID + " ожидает рассмотрения", mail);
        }

        [Fact]
        public void StatusChange_ByTheStaffMailsTheAuthor_ByTheAuthorIsRefused()
        {
            var web = Install();
            var id = AddRequest(web).ID;

            // The login is still the requester's from AddRequest, so the author's own status
            // change is rejected.
            var refused = Assert.Throws<SPException>(() => SetStatus(web, id, "Исполнена"));
            Assert.StartsWith("Доступ запрещен", refused.Message);

            CurrentUser.Login = @"CONTOSO\owner";
            SetStatus(web, id, "В работе");
            Assert.Equal("В работе", web.Lists["Заявки на поддержку"].GetItemById(id)["Status"]);
            var mail = Mail().Last();
            Assert.Contains("ivanov@contoso.test", mail);
            Assert.Contains("рассматривают вашу заявку в службу поддержки №" + id, mail);
        }

        [Fact]
        public void AuthorEdit_WithoutStatusChange_IsAllowed()
        {
            var web = Install();
            var id = AddRequest(web).ID;

            var item = web.Lists["Заявки на поддержку"].GetItemById(id);
            // Only Comments changes and Status keeps its value, which is what separates this edit
            // from the refused one.
            item["Comments"] = "Картридж заменён";
            item.Update();

            Assert.Equal("Картридж заменён", web.Lists["Заявки на поддержку"].GetItemById(id)["Comments"]);
        }
    }
}
