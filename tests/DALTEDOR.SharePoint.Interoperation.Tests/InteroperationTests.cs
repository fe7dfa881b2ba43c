/*
 * Integration tests that drive the interoperation services (lists, fields, views, folders, items,
 * workflows, e-mail and reports) against a newly created site collection, then read the results
 * back through the SharePoint object model. Each SharePoint test builds its own site through
 * CreateSite and disposes it with using, so lists created in one test are not visible to another.
 * Lists are created with an internal name, which becomes the root folder URL segment, and a
 * separate display name; later service calls find a list by one or the other. Some tests first set
 * shared static state that the service under test reads: SPContext.Current, MailDrop.Folder or a
 * feature file under the application base directory.
 */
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
        /// <summary>
        /// The URL ends in a GUID in "N" format (32 hex digits, no dashes), so repeated runs never
        /// reuse a site path. The web application is looked up from that same URL before the site
        /// is added to it. The caller owns the returned SPSite and must dispose it.
        /// </summary>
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
                // With true as the last argument, the list is expected on quick launch, as the
                // OnQuickLaunch assertion below checks.
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, true);
                // Rename changes only the title. The root folder stays "Lists/Orders", as asserted
                // below, so the calls that follow keep using the internal name.
                lists.Rename(web, "Orders", "Заказы канцелярии");
                lists.SetReadSecurity(web, "Orders", ListReadSecurity.ReadItemsThatUserCreated);
                lists.SetWriteSecurity(web, "Orders", ListWriteSecurity.AuthorOfTheItemContent);
                lists.SetVersioning(web, "Orders", true);
                lists.SetMaxVersionsCount(web, "Orders", 5);
                // This call names the list by its new display name, so the service has to resolve
                // titles as well as internal names. Passing true is expected to leave
                // DisableGridEditing set to true.
                lists.SetGridEditing(web, "Заказы канцелярии", true);
                lists.AddEventReceiver(web, "Orders", SPEventReceiverType.ItemAdded, "Asm", "Asm.Receiver");
                // This repeats the same registration. The Single assertion below requires that a
                // receiver with the same type, assembly and class is not added a second time.
                lists.AddEventReceiver(web, "Orders", SPEventReceiverType.ItemAdded, "Asm", "Asm.Receiver");

                // The site is reopened from its URL to get a fresh SPWeb, so the assertions read
                // persisted values rather than objects held by the service's own web.
                var list = new SPSite(web.Url).OpenWeb().Lists[lists.GetByInternalName(web, "Orders").ID];
                Assert.Equal("Заказы канцелярии", list.Title);
                Assert.Equal("Lists/Orders", list.RootFolder.Url);
                Assert.True(list.OnQuickLaunch);
                // Both ReadItemsThatUserCreated and AuthorOfTheItemContent are expected to be
                // stored on the list as the number 2.
                Assert.Equal(2, list.ReadSecurity);
                Assert.Equal(2, list.WriteSecurity);
                Assert.True(list.EnableVersioning);
                Assert.Equal(5, list.MajorVersionLimit);
                Assert.True(list.DisableGridEditing);
                Assert.Single(list.EventReceivers.Cast<SPEventReceiverDefinition>());

                // With IsLibrary set, the root folder is the bare internal name with no "Lists/"
                // prefix. A list-mode service does not find the library, so IsExistByInternalName
                // returns false for "Contracts" below.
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
                // The lookup names its target list by internal name and shows that list's Title
                // field. A Restrict delete behaviour requires an indexed lookup column, which the
                // Indexed assertion checks.
                fields.CreateLookup(web, orders, "Customer", "Клиент", "Customers", "Title", false, SPRelationshipDeleteBehavior.Restrict);

                var code = orders.Fields.GetFieldByInternalName("Code");
                Assert.Equal("Код", code.Title);
                Assert.True(code.Required);
                var state = (SPFieldChoice)orders.Fields.GetFieldByInternalName("State");
                Assert.Equal(new[] { "Новый", "Закрыт" }, state.Choices.Cast<string>().ToArray());
                Assert.Equal("Новый", state.DefaultValue);
                var customer = (SPFieldLookup)orders.Fields.GetFieldByInternalName("Customer");
                // LookupList holds the target list's ID formatted with "B", that is, wrapped in
                // braces.
                Assert.Equal(customers.ID.ToString("B"), customer.LookupList);
                Assert.Equal("Клиент", customer.Title);
                Assert.True(customer.Indexed);
                Assert.Equal(SPRelationshipDeleteBehavior.Restrict, fields.GetLookupRelationshipDeleteBehaviorValue(orders, "Customer"));

                var views = new ListViewService();
                // The CAML filter compares State with "Новый" as text. Its FieldRef must appear in
                // the stored view query, which the last assertion checks.
                var query = new Query { Where = new Filter(FilterType.Eq, "State", "Новый", FilterValueType.Text) };
                // Passing true makes the new view the default view, so the next two calls work on
                // it. The fields go from Code, Customer to Code, Customer, State after the add,
                // then to Code, State once Customer is removed from the views.
                views.CreateNewView(web, orders, query, "Open", new[] { "Code", "Customer" }, true, "Открытые");
                views.AddFieldToDefaultView(web, orders, "State");
                views.RemoveFieldFromViews(web, orders, "Customer");

                var view = views.GetByDisplayName(web, orders, "Открытые");
                Assert.True(view.DefaultView);
                Assert.Equal(new[] { "Code", "State" }, views.GetInternalNamesOfDefaultViewFields(orders));
                // Single quotes are replaced with double quotes so that the check accepts either
                // attribute quoting in the stored query XML.
                Assert.Contains("<FieldRef Name=\"State\"", view.Query.Replace('\'', '"'));
            }
        }

        [Fact]
        public void ListFieldServiceRemovesTheOnlyScriptOfAField()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, false);
                var orders = lists.GetByInternalName(web, "Orders");
                var fields = new ListFieldService();
                fields.Create(web, orders, SPFieldType.Text, "Code", "Код");
                // The field gets exactly one script. Deleting that same script must leave JSLink
                // null or empty.
                fields.SetJSLinkToField(web, orders, "Code", "~sitecollection/Style Library/code.js");

                fields.DeleteJSLinkField(web, orders, "Code", "~sitecollection/Style Library/code.js");

                Assert.True(string.IsNullOrEmpty(orders.Fields.GetFieldByInternalName("Code").JSLink));
            }
        }

        [Fact]
        public void ListFieldServiceCreatesACalculatedDateAndTimeField()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, false);
                var orders = lists.GetByInternalName(web, "Orders");

                // The formula adds one to Created and returns DateTime. The format type passed
                // here must be the one stored on the field.
                new ListFieldService().CreateCalculate(web, orders, "Due", "Срок", "=Created+1", SPFieldType.DateTime, SPDateTimeFieldFormatType.DateTime);

                var due = (SPFieldCalculated)orders.Fields.GetFieldByInternalName("Due");
                Assert.Equal(SPDateTimeFieldFormatType.DateTime, due.DateFormat);
            }
        }

        [Fact]
        public void EmailServiceDropsTheMailInTheMailFolder()
        {
            // MailDrop.Folder is static and is pointed at a fresh temporary folder before Send
            // runs, so the Single call below finds only this test's message.
            MailDrop.Folder = Path.Combine(Path.GetTempPath(), "sp-mail-" + Guid.NewGuid().ToString("N"));
            using (var site = CreateSite())
            {
                EmailService.Instance.Send("portal@contoso.test", "Заявка 7 согласована", "jane@contoso.test", "<p>Готово</p>", site.RootWeb);

                // The .eml file is read as plain text. Header names are matched in lower case, and
                // the HTML body must come unchanged at the end of the file.
                var mail = File.ReadAllText(Directory.GetFiles(MailDrop.Folder, "*.eml").Single());
                Assert.Contains("to: jane@contoso.test", mail);
                Assert.Contains("subject: Заявка 7 согласована", mail);
                Assert.Contains("content-type: text/html", mail);
                Assert.EndsWith("<p>Готово</p>", mail);
            }
        }

        [Fact]
        public void WorkflowServiceReportsAnAttachedWorkflowAsExisting()
        {
            // Writes a feature Elements.xml under TEMPLATE/FEATURES in the application base
            // directory, declaring a workflow named "Согласование". The workflow service is
            // expected to find the template there by that name.
            var features = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "FEATURES", "InteroperationTests");
            Directory.CreateDirectory(features);
            File.WriteAllText(Path.Combine(features, "Elements.xml"),
                "<Elements xmlns=\"http://schemas.microsoft.com/sharepoint/\"><Workflow Name=\"Согласование\" Id=\"7b1e2c3d-4f50-4a6b-8c7d-9e0f1a2b3c4d\" /></Elements>");
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, false);
                lists.CreateWithDisplayName(web, "Tasks", "Задачи", SPListTemplateType.Tasks, false);
                lists.CreateWithDisplayName(web, "History", "История", SPListTemplateType.WorkflowHistory, false);
                var workflows = new WorkflowService();

                // Associates the "Согласование" template with Orders, using the Tasks and History
                // lists created above, under the name "Согласование заказа". IsExists looks
                // associations up by that name, so any other name returns false.
                workflows.AddWorkflowToList(web, "Orders", "Tasks", "History", "Согласование", "Согласование заказа");

                Assert.True(workflows.IsExists(web, "Orders", "Согласование заказа"));
                Assert.False(workflows.IsExists(web, "Orders", "Согласование договора"));
            }
        }

        [Fact]
        public void FolderServiceEnsuresANestedFolderPath()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                new ListService { IsLibrary = true }.CreateWithDisplayName(web, "Contracts", "Договоры", SPListTemplateType.DocumentLibrary, false);
                var folders = new FolderService();

                // EnsureFolder creates each missing segment of the slash-separated path. A second
                // call with the same path returns the same folder URL instead of creating another
                // folder.
                var folder = folders.EnsureFolder(web, "Contracts", "2026/Март");

                Assert.Equal("Contracts/2026/Март", folder.Url);
                Assert.Equal(folder.Url, folders.EnsureFolder(web, "Contracts", "2026/Март").Url);
                // GetRootSubFolders returns the names of folders at the library root. "Forms" is
                // filtered out because document libraries contain it alongside the created folder.
                Assert.Equal(new[] { "2026" }, folders.GetRootSubFolders(web, "Contracts").Where(n => n != "Forms").ToArray());
            }
        }

        [Fact]
        public void ListItemServiceDeleteRestoresUnsafeUpdates()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, false);
                var orders = lists.GetByInternalName(web, "Orders");
                var item = orders.AddItem();
                item["Title"] = "Бумага";
                item.Update();
                // Unsafe updates are turned off before Delete runs. Whatever the service does
                // while deleting, the web must end with false again.
                web.AllowUnsafeUpdates = false;

                new ListItemService().Delete(item);

                Assert.Empty(orders.Items.Cast<SPListItem>());
                Assert.False(web.AllowUnsafeUpdates);
            }
        }

        [Fact]
        public void ListReportDataKeepsTextWithAHashSign()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                // SPContext.Current is static, so this test sets it to its own web before the
                // report service reads it.
                SPContext.Current = new SPContext { Web = web };
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, false);
                var orders = lists.GetByInternalName(web, "Orders");
                var item = orders.AddItem();
                // The title contains '#', and the table cell must hold exactly the same text.
                item["Title"] = "Заказ #12";
                item.Update();

                // GetData returns a set of tables. The first one holds one row per item, with
                // columns keyed by internal field name.
                var table = new ListReportDataService().GetData(web, orders)[0];

                Assert.Equal("Заказ #12", table.Rows[0]["Title"]);
            }
        }

        [Fact]
        public void ListReportDataIsBuiltOutsideAWebRequest()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                // Clearing SPContext.Current simulates a call outside a web request, so GetData
                // has to work from the web passed to it.
                SPContext.Current = null;
                var lists = new ListService();
                lists.CreateWithDisplayName(web, "Orders", "Заказы", SPListTemplateType.GenericList, false);
                var orders = lists.GetByInternalName(web, "Orders");
                new ListFieldService().Create(web, orders, SPFieldType.DateTime, "Due", "Срок");
                var item = orders.AddItem();
                item["Title"] = "Бумага";
                item["Due"] = new DateTime(2026, 3, 1);
                item.Update();

                var table = new ListReportDataService().GetData(web, orders)[0];

                // A date field is expected to come out as the current culture's short date string
                // of the stored value.
                Assert.Equal(new DateTime(2026, 3, 1).ToShortDateString(), table.Rows[0]["Due"]);
            }
        }

        [Fact]
        public void ServiceFunctionReturningANullElementIsReportedAsSuccess()
        {
            // RunServiceFunc wraps the function's result in response text under the given label.
            // An array that contains a null element must still be reported as success, with no
            // "error" anywhere in the text.
            var response = WebServiceResponseWrapper.RunServiceFunc("Поиск", () => new[] { "Бумага", null });

            Assert.Contains("success", response);
            Assert.DoesNotContain("error", response);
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
                // The Templates library holds the Excel template. The Orders list gets a Code
                // column and two items below.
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

                // The template sheet has one row whose cells hold the placeholders {Title} and
                // {Code}, named after internal field names.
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
                // The file is added at the root of the Templates library, and true overwrites any
                // existing file with that name.
                var templateFile = web.Files.Add("Templates/Orders.xls", templateBytes, true);

                // CreateReport fills the template from the list and returns the workbook as bytes.
                // The single placeholder row is expected to become one row per item.
                var report = new ListReportService().CreateReport(web, orders, templateFile);

                var sheet = new HSSFWorkbook(new MemoryStream(report)).GetSheetAt(0);
                var rows = Enumerable.Range(0, 2).Select(i => sheet.GetRow(i).GetCell(0).StringCellValue + "|" + sheet.GetRow(i).GetCell(1).StringCellValue);
                // Rows are sorted before comparing because the order of items in the report is not
                // part of the check.
                Assert.Equal(new[] { "Бумага|P-1", "Ручки|P-2" }, rows.OrderBy(r => r).ToArray());
            }
        }
    }
}
