/*
 * Builds a new SharePoint site collection with the navigation and office documents features
 * active, then adds and updates items in "Регистрационные карточки" to check what the feature and
 * the cards' item receiver do. CreateWeb makes the site and points SPContext.Current at its root
 * web, so every later call in the test works on that web. OfficeDocumentsWeb then adds, in order,
 * the site column, both feature receivers, any folders and the receiver registrations. AddCard
 * fills the fields a card needs and reads the item again after Update, so the assertions see what
 * the receivers wrote.
 */
using System;
using System.Linq;
using DALTEDOR.Navigation.Repository;
using DALTEDOR.OfficeDocuments.Features.DALTEDOR.OfficeDocuments;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

// The stand-in's SPContext.Current is shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DALTEDOR.OfficeDocuments.Tests
{
    public class OfficeDocumentsTests
    {
        /// <summary>
        /// Internal so TaskPageTests can build its root web the same way. It also resets
        /// SPContext.Current, so a caller that then creates a subweb has to point the context at
        /// that subweb itself.
        /// </summary>
        internal static SPWeb CreateWeb()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call gets its own host
            // and no two tests share a site collection.
            var url = "http://od" + Guid.NewGuid().ToString("N") + ".test/";
            var site = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
            SPContext.Current = new SPContext { Web = site.RootWeb };
            return site.RootWeb;
        }

        /// <summary>A web with the quick launch (Navigation) and the office documents, the cards' receiver registered as its element file does.</summary>
        private static SPWeb OfficeDocumentsWeb(params string[] folders)
        {
            var web = CreateWeb();
            // the root web's site column "Контрагент", as the typical site's module Contragents (DALTEDOR.Typical.SharePointDataModel) makes it
            web.Fields.Add("Contractor", SPFieldType.Text, false);
            // The column is added under its internal name "Contractor"; the display title
            // "Контрагент" is set afterwards and only kept once Update runs.
            web.Fields.GetFieldByInternalName("Contractor").Title = "Контрагент";
            web.Fields.GetFieldByInternalName("Contractor").Update();
            // The navigation feature runs first, so the quick launch list, where the office
            // feature's link is later found, exists before the office feature's receiver runs.
            new DALTEDOR.Navigation.Features.DALTEDOR.Navigation.DALTEDOREventReceiver().FeatureActivated(
                new SPFeatureReceiverProperties(web.Features.Add(new Guid("be6c7609-c997-4721-b97f-015a094277d9"))));
            new DALTEDOREventReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("53a10162-f8f1-45d2-89be-f30a428850c1"))));
            var cards = web.Lists["Регистрационные карточки"];
            // Folders are added before the receivers are registered below, so creating them does
            // not run the card receiver.
            foreach (var folder in folders)
                cards.AddItem("", SPFileSystemObjectType.Folder, folder).Update();
            // The receiver is registered by assembly and class name for adding, added and updated
            // events. Without this, no card is numbered, titled or filed in the tests that follow.
            foreach (var type in new[] { SPEventReceiverType.ItemAdding, SPEventReceiverType.ItemAdded, SPEventReceiverType.ItemUpdated })
                cards.EventReceivers.Add(type, "DALTEDOR.OfficeDocuments", typeof(DocumentsReceiver.DocumentsReceiver).FullName);
            return web;
        }

        [Fact]
        public void Feature_InstallsTheCardsWithTheirContentTypesAndTheQuickLaunchLink()
        {
            var web = OfficeDocumentsWeb();

            var cards = web.Lists["Регистрационные карточки"];
            Assert.Contains(cards.ContentTypes.Cast<SPContentType>(), ct => ct.Name == "Регистрационная карточка. Входящее");
            Assert.True(web.Lists["Счетчики"].Fields.ContainsField("Counter"));
            Assert.Contains(new NavigationRepositoryFactory().QuickLaunchModule.QuickLaunchRepository.GetAllEntities(web, false),
                l => l.Title == "Регистрационные карточки" && l.LinkURL.Url.EndsWith("/Lists/Office_documents/AllItems.aspx"));
        }

        /// <summary>
        /// DocNumber is left empty and RegistrationData is filled, because the receiver needs a
        /// date to title a card (see the failing card below). The values loop runs after these
        /// defaults, so a caller can override them or add fields such as FolderPath. The item is
        /// read again by ID so that fields set by the receivers are visible.
        /// </summary>
        private static SPListItem AddCard(SPWeb web, string contentType, params (string, object)[] values)
        {
            var item = web.Lists["Регистрационные карточки"].Items.Add("", SPFileSystemObjectType.File, null);
            item["ContentType"] = contentType;
            item["DocNumber"] = "";
            item["RegistrationData"] = "2026-12-01";
            foreach (var (field, value) in values) item[field] = value;
            item.Update();
            return web.Lists["Регистрационные карточки"].GetItemById(item.ID);
        }

        [Fact]
        public void NewCard_TakesItsNumberFromTheTemplateAndCounterAndIsTitledWithNumberAndDate()
        {
            var web = OfficeDocumentsWeb();
            var template = web.Lists["Шаблоны нумерации"].AddItem();
            template["Title"] = "Регистрационная карточка. Входящее";
            template["Template"] = "ВХ-{{Входящие}}";
            template.Update();
            var counter = web.Lists["Счетчики"].AddItem();
            counter["Title"] = "Входящие";
            counter["Counter"] = 7;
            counter.Update();

            // Worked case: template "ВХ-{{Входящие}}" with counter "Входящие" at 7 gives number
            // "ВХ-7". The title is that number, a hyphen and the registration date, and the
            // counter then moves on to 8.
            var card = AddCard(web, "Регистрационная карточка. Входящее");

            Assert.Equal("ВХ-7", card["DocNumber"]);
            // The expected date part comes from ToShortDateString, which uses the current culture
            // of the test host.
            Assert.Equal("ВХ-7-" + new DateTime(2026, 12, 1).ToShortDateString(), card["Title"]);
            Assert.Equal(8, Convert.ToInt32(web.Lists["Счетчики"].GetItemById(counter.ID)["Counter"]));
        }

        [Fact]
        public void CardThatFailsItsTitling_LeavesItemEventsOnForTheNextCard()
        {
            var web = OfficeDocumentsWeb("Входящие");
            var cards = web.Lists["Регистрационные карточки"];
            var failed = cards.Items.Add("", SPFileSystemObjectType.File, null);
            failed["ContentType"] = "Регистрационная карточка. Входящее";
            failed["DocNumber"] = "ВХ-1"; // numbered by hand, without a registration date
            // This card has a number but no registration date, so its Update throws. The card
            // added next is then expected to be filed into its folder, which only happens if item
            // events run again after the failure.
            Assert.ThrowsAny<Exception>(() => failed.Update());

            var card = AddCard(web, "Регистрационная карточка. Входящее", ("FolderPath", "/Входящие"));

            // A filed card ends up at the list root URL, then the folder, then its ID followed by
            // "_.000". For example, ID 2 in "Входящие" gives ".../Входящие/2_.000".
            Assert.Equal(cards.RootFolder.Url + "/Входящие/" + card.ID + "_.000", cards.GetItemById(card.ID).Url);
        }

        [Fact]
        public void Folder_IsAddedToTheCardsThoughItHasNoNumber()
        {
            var web = OfficeDocumentsWeb();

            // A folder made straight through SubFolders has no DocNumber or date, but it must
            // still be created and kept.
            var folder = web.Lists["Регистрационные карточки"].RootFolder.SubFolders.Add("Исходящие");

            Assert.True(web.GetFolder(folder.Url).Exists);
        }

        [Fact]
        public void Card_IsFiledIntoItsFolderAndItsLinksAreKeptBothWays()
        {
            var web = OfficeDocumentsWeb("Входящие");
            var cards = web.Lists["Регистрационные карточки"];
            var first = AddCard(web, "Регистрационная карточка. Входящее", ("FolderPath", "/Входящие"));
            // The second card names the first in ConnectDocs. The receiver is expected to write
            // the back link into the first card, and to remove it again when the second card's
            // links are cleared.
            var second = AddCard(web, "Регистрационная карточка. Исходящее", ("ConnectDocs", new SPFieldLookupValueCollection { new SPFieldLookupValue(first.ID, "") }));

            Assert.Equal(cards.RootFolder.Url + "/Входящие/" + first.ID + "_.000", cards.GetItemById(first.ID).Url);
            Assert.Equal(new[] { second.ID }, new SPFieldLookupValueCollection(cards.GetItemById(first.ID)["ConnectDocs"] as string).Select(v => v.LookupId));

            second = cards.GetItemById(second.ID);
            second["ConnectDocs"] = null;
            second.Update();
            // Once the field is emptied it may read as null, so "" keeps the collection
            // constructor from getting null.
            Assert.Empty(new SPFieldLookupValueCollection(cards.GetItemById(first.ID)["ConnectDocs"] as string ?? ""));
        }
    }
}
