/*
 * Tests the business-trip requests solution on a separate site collection for each test. TripsWeb
 * activates the feature on a subweb, attaches the item receiver for ItemAdded and ItemUpdating,
 * adds three users and puts one of them in the responsible group. TripsAs sets CurrentUser.Login
 * before opening the list, and AddRequest and SetStatus act through it, so each change is made as
 * that user. Mail reads the receiver's mail files in name order from a folder set per site.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using SharePointStandIn;
using FeatureReceiver = DALTEDOR.ApplicationTrip.Features.ApplicationTrip.ApplicationTripEventReceiver;
using ItemReceiver = DALTEDOR.ApplicationTrip.ApplicationTripEventReceiver.ApplicationTripEventReceiver;

namespace DALTEDOR.ApplicationTrip.Tests
{
    public class ApplicationTripTests
    {
        private const string Trips = "Заявки на командировки";
        private const string Responsible = "Ответственные за оформление командировок";

        /// <summary>A site at the root with the phone book's list "Phones", the trips feature on its subweb /applicationtrip,
        /// the requests' receiver registered as the feature's element file does, a responsible (olga) and an employee (jane).</summary>
        private static SPWeb TripsWeb()
        {
            // A unique host name per test puts each site collection at its own root.
            var url = "http://trip" + Guid.NewGuid().ToString("N") + ".test/";
            var site = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
            // The root web gets a Phones list with a FullName field, which the solution expects to
            // find on the root web.
            var phones = site.RootWeb.Lists[site.RootWeb.Lists.Add("Phones", "", SPListTemplateType.GenericList)];
            phones.Fields.Add("FullName", SPFieldType.Text, false);
            var web = site.RootWeb.Webs.Add("applicationtrip", "Командировки", "", 1049, "STS#0", false, false);
            // The context must point at the subweb before the feature is activated.
            SPContext.Current = new SPContext { Web = web };
            new FeatureReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("7a22673d-e7e0-4474-a25c-14bfa967f7b6"))));
            foreach (var type in new[] { SPEventReceiverType.ItemAdded, SPEventReceiverType.ItemUpdating })
                web.Lists[Trips].EventReceivers.Add(type, "DALTEDOR.ApplicationTrip", typeof(ItemReceiver).FullName);
            web.SiteUsers.Add(@"CONTOSO\olga", "olga@contoso.test", "Ольга", "");
            web.SiteUsers.Add(@"CONTOSO\jane", "jane@contoso.test", "Жанна", "");
            web.SiteUsers.Add(@"CONTOSO\ivan", "ivan@contoso.test", "Иван", "");
            // Only this one user is responsible; the other two are ordinary users.
            web.SiteGroups[Responsible].AddUser(web.SiteUsers[@"CONTOSO\olga"]);
            // Each site gets a fresh mail folder, so Mail returns only this test's messages.
            MailDrop.Folder = Path.Combine(Path.GetTempPath(), "trip-mail-" + Guid.NewGuid().ToString("N"));
            return web;
        }

        /// <summary>The list of requests as the user signed in sees it.</summary>
        private static SPList TripsAs(SPWeb web, string login)
        {
            CurrentUser.Login = login;
            return new SPSite(web.Site.Url).OpenWeb("applicationtrip").Lists[Trips];
        }

        private static int AddRequest(SPWeb web, string login)
        {
            var item = TripsAs(web, login).AddItem();
            item["Title"] = "Москва";
            item["Trip_City"] = "Москва";
            item["Hotel_Booking"] = true;
            item.Update();
            // The new request's mail goes out asynchronously (SendTo(group, true)): wait for the group's two (olga, the owner).
            for (var i = 0; i < 200 && Mail().Count(m => m.Contains("ожидает рассмотрения")) < 2; i++) System.Threading.Thread.Sleep(50);
            return item.ID;
        }

        private static void SetStatus(SPWeb web, string login, int id, string status)
        {
            var item = TripsAs(web, login).GetItemById(id);
            item["Status"] = status;
            item.Update();
        }

        /// <summary>
        /// Before any mail has been written the folder may be missing, in which case an empty array
        /// is returned.
        /// </summary>
        private static string[] Mail() => Directory.Exists(MailDrop.Folder)
            ? Directory.GetFiles(MailDrop.Folder).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];

        [Fact]
        public void Feature_InstallsTheListsViewsTemplatesAndPermissions()
        {
            var web = TripsWeb();

            var trips = web.Lists[Trips];
            Assert.Equal(new[] { "Мои заявки", "Новые заявки", "Одобренные заявки", "Отклоненные заявки", "На рассмотрении" },
                trips.Views.Cast<SPView>().Select(v => v.Title).Where(t => t != "All Items" && t != "Все элементы").ToArray());
            Assert.Equal("Создана", trips.Fields.GetFieldByInternalName("Status").DefaultValue);
            Assert.Equal(3, web.Lists["ApplicationTripTemplateLibrary"].Items.Count);
            // The all-users group must hold the Editor role on the requests list, compared by that
            // role's name on this web.
            Assert.Contains(trips.RoleAssignments.Cast<SPRoleAssignment>(), a => a.Member.Name == "Все пользователи"
                && a.RoleDefinitionBindings.Cast<SPRoleDefinition>().Any(d => d.Name == web.RoleDefinitions.GetByType(SPRoleType.Editor).Name));
            Assert.Contains(web.Lists["Виды транспорта"].RoleAssignments.Cast<SPRoleAssignment>(), a => a.Member.Name == Responsible);
        }

        [Fact]
        public void NewRequest_IsMailedToTheResponsibleGroup()
        {
            var web = TripsWeb();

            var id = AddRequest(web, @"CONTOSO\jane");

            var mail = Mail().Single(m => m.Contains("to: olga@contoso.test"));
            Assert.Contains("subject: Заявка на командировку №" + id + " ожидает рассмотрения", mail);
            Assert.Contains("/applicationtrip/Lists/Application_Trips/EditForm.aspx?ID=" + id, mail);
        }

        [Fact]
        public void Status_IsChangedOnlyByTheResponsibleAndTheAuthorIsMailed()
        {
            var web = TripsWeb();
            var id = AddRequest(web, @"CONTOSO\jane");
            // Deleting the folder drops the new-request mails, so Single below counts only the
            // status-change mail.
            Directory.Delete(MailDrop.Folder, true);

            // Neither the author nor another ordinary user may change the status; both attempts
            // throw SPException.
            Assert.Throws<SPException>(() => SetStatus(web, @"CONTOSO\jane", id, "Одобрена"));
            Assert.Throws<SPException>(() => SetStatus(web, @"CONTOSO\ivan", id, "Создана"));
            // The status is still the default after the rejected updates.
            Assert.Equal("Создана", web.Lists[Trips].GetItemById(id)["Status"]);

            SetStatus(web, @"CONTOSO\olga", id, "Одобрена");

            Assert.Equal("Одобрена", web.Lists[Trips].GetItemById(id)["Status"]);
            // Exactly one mail, to the author, follows the responsible user's approval.
            var mail = Mail().Single();
            Assert.Contains("to: jane@contoso.test", mail);
            Assert.Contains("subject: Заявка на командировку №" + id + " одобрена", mail);
        }
    }
}
