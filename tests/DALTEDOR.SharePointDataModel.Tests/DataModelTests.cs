/*
 * Tests DataModelConfigurationService against a DataModel whose modules each hold a chain of
 * versioned upgrades, each made of Do steps and Undo steps. Install runs a module's chain upward
 * from version 0 and stores the version reached in a web property named after the model plus the
 * module. Upgrade advances only modules that are already installed, and a failing upgrade reverts
 * the steps it started and keeps the stored version. Uninstall undoes versions newest first.
 * Further tests cover the lookup column with a picker, including a lookup list on another site
 * collection, and a reporting feature with its export page.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using DALTEDOR.LookupColumn.WebControls;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace DALTEDOR.SharePointDataModel.Tests
{
    public class DataModelTests
    {
        private readonly DataModelConfigurationService service = new DataModelConfigurationService();

        /// <summary>
        /// Also points the static SPContext.Current at the new root web. The context therefore
        /// follows whichever web was created last, and the site is never disposed.
        /// </summary>
        private static SPWeb CreateWeb()
        {
            var url = "http://intranet.test/sites/dm" + Guid.NewGuid().ToString("N");
            var site = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
            SPContext.Current = new SPContext { Web = site.RootWeb };
            return site.RootWeb;
        }

        // Release 1 makes the lists; release 2 adds a column, then a lookup to the list of module "Regions".
        private static DataModel Model(int release)
        {
            // The model name prefixes the version property: "Test" plus module "Contracts" gives
            // the key "TestContracts".
            var model = new DataModel("Test");
            var contracts = model.Module("Contracts");
            // The third argument is the label that a failure reports under
            // Data["UpgradeDefinitionLabel"]. The Undo steps remove both lists when this version
            // is retracted.
            contracts.Upgrade(0, 1, "Списки")
                .Do(new CreateList { InternalName = "Contragents", Title = "Контрагенты", ListTemplateType = SPListTemplateType.GenericList })
                .Do(new CreateList { InternalName = "Contracts", Title = "Договоры", ListTemplateType = SPListTemplateType.GenericList })
                .Do(new AddLookupColumnWithPicker { ListInternalName = "Contracts", InternalName = "Contragent", DisplayName = "Контрагент", LookupListInternalName = "Contragents", LookupListFieldName = "Title" })
                .Undo(new RemoveList { InternalName = "Contragents" })
                .Undo(new RemoveList { InternalName = "Contracts" });
            // Release 2 adds a lookup to "Regions", so Contracts can only reach version 2 once
            // module "Regions" has created that list.
            if (release >= 2)
                contracts.Upgrade(1, 2, "Сумма и регион")
                    .Do(new AddNumberColumnToList { ListInternalName = "Contracts", InternalName = "Amount", DisplayName = "Сумма" })
                    .Do(new AddLookupColumnToList { ListInternalName = "Contracts", InternalName = "Region", DisplayName = "Регион", LookupListInternalName = "Regions", LookupListFieldName = "Title" })
                    .Undo(new RemoveListColumn { ListInternalName = "Contracts", InternalName = "Amount" })
                    .Undo(new RemoveListColumn { ListInternalName = "Contracts", InternalName = "Region" });
            model.Module("Regions").Upgrade(0, 1, "Регионы")
                .Do(new CreateList { InternalName = "Regions", Title = "Регионы", ListTemplateType = SPListTemplateType.GenericList })
                .Undo(new RemoveList { InternalName = "Regions" });
            return model;
        }

        /// <summary>
        /// Lists are identified by their root folder name, which is the internal name, and sorted
        /// so that expectations compare as arrays.
        /// </summary>
        private static string[] Lists(SPWeb web) => web.Lists.Cast<SPList>().Select(l => l.RootFolder.Name).OrderBy(n => n).ToArray();

        private static SPList Contracts(SPWeb web) => web.GetList(web.ServerRelativeUrl + "/Lists/Contracts");

        [Fact]
        public void Install_RunsTheWholeChainAndStoresTheVersionReached()
        {
            var web = CreateWeb();
            // Regions is installed first because the Contracts version 2 lookup needs its list to
            // exist.
            service.Install(Model(2), "Regions", web);
            service.Install(Model(2), "Contracts", web);

            Assert.Equal(new[] { "Contracts", "Contragents", "Regions" }, Lists(web));
            Assert.True(Contracts(web).Fields.ContainsField("Region"));
            Assert.Equal("2", web.Properties["TestContracts"]);
        }

        [Fact]
        public void Upgrade_TakesInstalledModulesToTheNextVersionAndLeavesOthersAlone()
        {
            var web = CreateWeb();
            service.Install(Model(1), "Regions", web);
            service.Install(Model(1), "Contracts", web);
            var model = Model(2);
            // Phones is a new module with no stored version. Upgrade is expected to skip it, so
            // its list never appears.
            model.Module("Phones").Upgrade(0, 1).Do(new CreateList { InternalName = "Phones", Title = "Телефоны", ListTemplateType = SPListTemplateType.GenericList });

            service.Upgrade(model, web);

            Assert.Equal("2", web.Properties["TestContracts"]);
            Assert.True(Contracts(web).Fields.ContainsField("Amount"));
            Assert.DoesNotContain("Phones", Lists(web));
        }

        [Fact]
        public void FailingStep_RollsBackTheStartedStepsAndKeepsTheVersion()
        {
            var web = CreateWeb();
            service.Install(Model(1), "Contracts", web);

            // Release 2 adds "Amount", then fails: its lookup list belongs to module "Regions", not installed.
            var failure = Assert.ThrowsAny<Exception>(() => service.Upgrade(Model(2), web));

            // The exception carries the label of the upgrade that failed, so the caller can tell
            // which version broke.
            Assert.Equal("Сумма и регион", failure.Data["UpgradeDefinitionLabel"]);
            Assert.False(Contracts(web).Fields.ContainsField("Amount"));
            Assert.Equal("1", web.Properties["TestContracts"]);
        }

        [Fact]
        public void Uninstall_RetractsTheVersionsNewestFirstDownToZero()
        {
            var web = CreateWeb();
            service.Install(Model(2), "Regions", web);
            service.Install(Model(2), "Contracts", web);

            // Removes the columns of version 2 first, then both lists from version 1. Regions is a
            // separate module and keeps its list, and the Contracts property drops to "0".
            service.Uninstall(Model(2), "Contracts", web);

            Assert.Equal(new[] { "Regions" }, Lists(web));
            Assert.Equal("0", web.Properties["TestContracts"]);
        }

        [Fact]
        public void LookupWithPicker_ValueSetThroughItsControlIsSavedAndRead()
        {
            var web = CreateWeb();
            service.Install(Model(1), "Contracts", web);
            var contragent = web.GetList(web.ServerRelativeUrl + "/Lists/Contragents").AddItem();
            contragent["Title"] = "Acme";
            contragent.Update();

            var item = Contracts(web).AddItem();
            var field = Contracts(web).Fields.GetFieldByInternalName("Contragent");
            // The rendering control is bound to the new item and added to a page before its Value
            // is set. The contragent ID written as text is then stored as the field value.
            var control = field.FieldRenderingControl;
            control.ListItem = item;
            new Page().Controls.Add(control);
            control.Value = contragent.ID.ToString();
            item["Contragent"] = control.Value;
            item.Update();

            Assert.IsType<SPFieldDualListItem>(field);
            // The stored lookup text is parsed by SPFieldLookupValue into an ID and a display
            // value, both of which must match the contragent.
            var read = new SPFieldLookupValue((string)Contracts(web).GetItemById(item.ID)["Contragent"]);
            Assert.Equal(contragent.ID, read.LookupId);
            Assert.Equal("Acme", read.LookupValue);
        }

        [Fact]
        public void LookupWithPicker_ListOnAnotherSiteCollection_IsLookedUpThere()
        {
            var other = CreateWeb();
            var web = CreateWeb();
            var model = new DataModel("Test");
            model.Module("Regions").Upgrade(0, 1, "Регионы").Do(new CreateList { InternalName = "Regions", Title = "Регионы", ListTemplateType = SPListTemplateType.GenericList });
            model.Module("Contracts").Upgrade(0, 1, "Договоры")
                .Do(new CreateList { InternalName = "Contracts", Title = "Договоры", ListTemplateType = SPListTemplateType.GenericList })
                .Do(new AddLookupColumnWithPicker { ListInternalName = "Contracts", InternalName = "Region", DisplayName = "Регион", LookupListInternalName = "Regions", LookupListFieldName = "Title", LookupListParentSite = other.Site.Url, LookupListParentWeb = other.ServerRelativeUrl });
            service.Install(model, "Regions", other);
            service.Install(model, "Contracts", web);

            var region = (SPFieldLookup)Contracts(web).Fields.GetFieldByInternalName("Region");
            Assert.Equal(other.GetList(other.ServerRelativeUrl + "/Lists/Regions").ID, new Guid(region.LookupList));
            Assert.Equal(other.ID, region.LookupWebId);
        }

        /// <summary>DALTEDOR.SharePointReporting2013's layouts page, its Page_Load raised as ASP.NET does.</summary>
        private class ExportPage : SharePointReporting2013.exportToExcel
        {
            /// <summary>
            /// Exposes the protected Page_Load so the test can raise it directly, with this page as
            /// sender and empty event arguments.
            /// </summary>
            public void Load() => Page_Load(this, EventArgs.Empty);
        }


        [Fact]
        public void Reporting_FeatureMakesThePatternsLibraryAndThePageExportsTheListWithItsPattern()
        {
            var web = CreateWeb();
            // Activating the feature is expected to create the ReportPatterns library used below.
            new SharePointReporting2013.Features.List.ListEventReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("61154b35-dc39-4862-9cd7-9ef55643e6c2"))));
            var orders = web.Lists[web.Lists.Add("Orders", "", SPListTemplateType.GenericList)];
            var order = orders.AddItem();
            order["Title"] = "Бумага";
            order.Update();
            var pattern = new NPOI.HSSF.UserModel.HSSFWorkbook();
            pattern.CreateSheet("Отчёт").CreateRow(0).CreateCell(0).SetCellValue("{Title}");
            var bytes = new MemoryStream();
            pattern.Write(bytes);
            // The pattern file is named after the list's root folder, "Orders.xls", and holds a
            // {Title} placeholder.
            web.GetList(web.ServerRelativeUrl + "/ReportPatterns").RootFolder.Files.Add("Orders.xls", bytes.ToArray(), true);

            var page = new ExportPage();
            // The query string passes the list ID formatted with "B", in braces, as the List
            // parameter.
            var request = new PageRequest("/_layouts/15/DALTEDOR.SharePointReporting2013/exportToExcel.aspx", "List=" + orders.ID.ToString("B"));
            HttpContext.Current = new HttpContext(request);
            try
            {
                page.Load();
                // Flushing writes the buffered response into request.Body. The finally block
                // clears the static HttpContext.Current so that this request does not reach later
                // tests.
                HttpContext.Current.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }

            // The response body is read back as an .xls workbook. Its first cell must hold the
            // item title that replaced the placeholder.
            var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new MemoryStream(request.Body.ToArray())).GetSheetAt(0);
            Assert.Equal("Бумага", sheet.GetRow(0).GetCell(0).StringCellValue);
        }
    }
}
