using System;
using System.IO;
using System.Linq;
using DALTEDOR.Caml;
using DALTEDOR.SharePoint.Interoperation.Service;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using NPOI.HSSF.UserModel;
using SharePointStandIn;

namespace DALTEDOR.SharePoint.Interoperation.Tests
{
    public class InteroperationTests
    {
        private static SPSite CreateSite()
        {
            var url = "http://intranet.test/sites/i" + Guid.NewGuid().ToString("N");
            return SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
        }

        [Fact]
        public void ListServiceCreatesRenamesAndSetsUpListsAndLibraries()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, true);
                lists.Rename(web, "Orders", "Заказы канцелярии");
                lists.SetReadSecurity(web, "Orders", ListReadSecurity.ReadItemsThatUserCreated);
                lists.SetWriteSecurity(web, "Orders", ListWriteSecurity.AuthorOfTheItemContent);
                lists.SetVersioning(web, "Orders", true);
                lists.SetMaxVersionsCount(web, "Orders", 5);
                lists.SetGridEditing(web, "Заказы канцелярии", true);
                lists.AddEventReceiver(web, "Orders", SPEventReceiverType.ItemAdded, "Asm", "Asm.Receiver");
                lists.AddEventReceiver(web, "Orders", SPEventReceiverType.ItemAdded, "Asm", "Asm.Receiver");

                var list = new SPSite(web.Url).OpenWeb().Lists[lists.GetByInternalName(web, "Orders").ID];
                Assert.Equal("Заказы канцелярии", list.Title);
                Assert.Equal("Lists/Orders", list.RootFolder.Url);
                Assert.True(list.OnQuickLaunch);
                Assert.Equal(2, list.ReadSecurity);
                Assert.Equal(2, list.WriteSecurity);
                Assert.True(list.EnableVersioning);
                Assert.Equal(5, list.MajorVersionLimit);
                Assert.True(list.DisableGridEditing);
                Assert.Single(list.EventReceivers.Cast<SPEventReceiverDefinition>());

                var libraries = new ListService { IsLibrary = true };
                libraries.CreateWithDisplayName(web, "Contracts", "Договоры", SPListTemplateType.DocumentLibrary, false);
                Assert.Equal("Contracts", libraries.GetByInternalName(web, "Contracts").RootFolder.Url);
                Assert.Equal("Договоры", libraries.GetList(web, "Contracts").Title);
                Assert.False(lists.IsExistByInternalName(web, "Contracts"));

                lists.DeleteByInternalName(web, "Orders");
                Assert.False(lists.IsExistByInternalName(web, "Orders"));
            }
        }

        [Fact]
        public void FieldsAndViewsAreAddedThroughTheirServices()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Customers", "Клиенты", SPListTemplateType.GenericList, false);
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, false);
                var orders = lists.GetByInternalName(web, "Orders");
                var customers = lists.GetByInternalName(web, "Customers");

                var fields = new ListFieldService();
                fields.Create(web, orders, SPFieldType.Text, "Code", "Код");
                fields.SetRequired(web, orders, "Code", true);
                fields.CreateChoice(web, orders, "State", "Состояние", new[] { "Новый", "Закрыт" }, "Новый");
                fields.CreateLookup(web, orders, "Customer", "Клиент", "Customers", "Title", false, SPRelationshipDeleteBehavior.Restrict);

                var code = orders.Fields.GetFieldByInternalName("Code");
                Assert.Equal("Код", code.Title);
                Assert.True(code.Required);
                var state = (SPFieldChoice)orders.Fields.GetFieldByInternalName("State");
                Assert.Equal(new[] { "Новый", "Закрыт" }, state.Choices.Cast<string>().ToArray());
                Assert.Equal("Новый", state.DefaultValue);
                var customer = (SPFieldLookup)orders.Fields.GetFieldByInternalName("Customer");
                Assert.Equal(customers.ID.ToString("B"), customer.LookupList);
                Assert.Equal("Клиент", customer.Title);
                Assert.True(customer.Indexed);
                Assert.Equal(SPRelationshipDeleteBehavior.Restrict, fields.GetLookupRelationshipDeleteBehaviorValue(orders, "Customer"));

                var views = new ListViewService();
                var query = new Query { Where = new Filter(FilterType.Eq, "State", "Новый", FilterValueType.Text) };
                views.CreateNewView(web, orders, query, "Open", new[] { "Code", "Customer" }, true, "Открытые");
                views.AddFieldToDefaultView(web, orders, "State");
                views.RemoveFieldFromViews(web, orders, "Customer");

                var view = views.GetByDisplayName(web, orders, "Открытые");
                Assert.True(view.DefaultView);
                Assert.Equal(new[] { "Code", "State" }, views.GetInternalNamesOfDefaultViewFields(orders));
                Assert.Contains("<FieldRef Name=\"State\"", view.Query.Replace('\'', '"'));
            }
        }

        [Fact]
        public void EmailServiceDropsTheMailInTheMailFolder()
        {
            MailDrop.Folder = Path.Combine(Path.GetTempPath(), "sp-mail-" + Guid.NewGuid().ToString("N"));
            using (var site = CreateSite())
            {
                EmailService.Instance.Send("portal@contoso.test", "Заявка 7 согласована", "jane@contoso.test", "<p>Готово</p>", site.RootWeb);

                var mail = File.ReadAllText(Directory.GetFiles(MailDrop.Folder, "*.eml").Single());
                Assert.Contains("to: jane@contoso.test", mail);
                Assert.Contains("subject: Заявка 7 согласована", mail);
                Assert.Contains("content-type: text/html", mail);
                Assert.EndsWith("<p>Готово</p>", mail);
            }
        }

        [Fact]
        public void ListReportServiceExportsTheListThroughTheTemplate()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                SPContext.Current = new SPContext { Web = web };
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, false);
                new ListService { IsLibrary = true }.CreateWithDisplayName(web, "Templates", "Шаблоны", SPListTemplateType.DocumentLibrary, false);
                var orders = lists.GetByInternalName(web, "Orders");
                new ListFieldService().Create(web, orders, SPFieldType.Text, "Code", "Код");
                foreach (var pair in new[] { new[] { "Бумага", "P-1" }, new[] { "Ручки", "P-2" } })
                {
                    var item = orders.AddItem();
                    item["Title"] = pair[0];
                    item["Code"] = pair[1];
                    item.Update();
                }

                var template = new HSSFWorkbook();
                var row = template.CreateSheet("Отчёт").CreateRow(0);
                row.CreateCell(0).SetCellValue("{Title}");
                row.CreateCell(1).SetCellValue("{Code}");
                byte[] templateBytes;
                using (var stream = new MemoryStream())
                {
                    template.Write(stream);
                    templateBytes = stream.ToArray();
                }
                var templateFile = web.Files.Add("Templates/Orders.xls", templateBytes, true);

                var report = new ListReportService().CreateReport(web, orders, templateFile);

                var sheet = new HSSFWorkbook(new MemoryStream(report)).GetSheetAt(0);
                var rows = Enumerable.Range(0, 2).Select(i => sheet.GetRow(i).GetCell(0).StringCellValue + "|" + sheet.GetRow(i).GetCell(1).StringCellValue);
                Assert.Equal(new[] { "Бумага|P-1", "Ручки|P-2" }, rows.OrderBy(r => r).ToArray());
            }
        }
    }
}
