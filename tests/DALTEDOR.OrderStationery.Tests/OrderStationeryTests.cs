/*
 * Installs a portal with the phone book feature on its root web and the stationery feature on a
 * subweb "stationery". Orders are then driven through the web part's control, list updates and the
 * report page, and the tests check the lists, the category links, the status rules, the accepted
 * view and the generated order form. Install sets things up in a fixed order and leaves
 * SPContext.Current on the subweb. The request-based tests set HttpContext.Current to a new
 * request, and RequestPage hands it to a Page made with new. xUnit creates the class for each test
 * and calls Dispose afterwards, which clears CurrentUser.Login and HttpContext.Current for the
 * next test. Status rules come from the ItemUpdating receiver on "Заказы", which refuses a change
 * by throwing SPException.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DALTEDOR.OrderStationery.Layouts;
using DALTEDOR.OrderStationery.StationeryWP;
using DALTEDOR.Phones.Xml2SpLoader.Features.DALTEDOR.Typcal.Phones;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using NPOI.HSSF.UserModel;
using SharePointStandIn;
using StationeryFeatureReceiver = OrderStationery.Features.DALTEDOR.Typical.Stationery.DALTEDORTypicalEventReceiver;

// The farm, the context and the signed-in user are the process's: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DALTEDOR.OrderStationery.Tests
{
    public class OrderStationeryTests : IDisposable
    {
        private const string Owner = @"CONTOSO\owner";
        private const string ResponsibleGroup = "Типовой портал. Ответственные за канцтовары";

        /// <summary>
        /// Runs once, before the first test: the application's virtual root is "/" and its physical
        /// root is the test output folder.
        /// </summary>
        static OrderStationeryTests()
        {
            // the web application the controls and pages run in (what ApplicationHost gives an ASP.NET app domain)
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose()
        {
            // A test may have signed in another user or set a request. Both are cleared so the
            // next test starts with neither.
            CurrentUser.Login = null;
            HttpContext.Current = null;
        }

        /// <summary>A portal with the phone book on its root web and the stationery feature on the subweb "stationery",
        /// as the example host does it: the gallery file, the feature's receiver, then its list receivers.</summary>
        internal static SPWeb Install()
        {
            // Each install gets its own host, made unique by 32 hex digits, so tests do not share
            // lists.
            var url = "http://s" + Guid.NewGuid().ToString("N") + ".test";
            var root = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", Owner, "Владелец", "owner@contoso.test").RootWeb;
            SPContext.Current = new SPContext { Web = root };
            root.Files.Add("welcome.aspx", new byte[0], true);
            root.Files.Add("SitePages/Адресная книга.aspx", new byte[0], true);
            foreach (var part in new[] { "DALTEDOR.Phones.DaltedorBirthday.DaltedorBirthday, DALTEDOR.Phones", "DALTEDOR.Phones.DaltedorDepartmentTree.DaltedorDepartmentTree, DALTEDOR.Phones",
                typeof(StationeryWP.StationeryWP).FullName + ", DALTEDOR.OrderStationery" })
            {
                var type = part.Split(',');
                // Worked name: "DALTEDOR.Phones.DaltedorBirthday.DaltedorBirthday,
                // DALTEDOR.Phones" splits into a type and an assembly, giving
                // "DALTEDOR.Phones_DaltedorBirthday.webpart", that is, the assembly, an
                // underscore, the last part of the type name and ".webpart".
                var name = type[1].Trim() + "_" + type[0].Substring(type[0].LastIndexOf('.') + 1) + ".webpart";
                // The gallery file is empty; only its item's type and assembly columns are filled.
                var item = root.GetCatalog(SPListTemplateType.WebPartCatalog).RootFolder.Files.Add(name, new byte[0], true).Item;
                item["WebPartTypeName"] = type[0];
                item["WebPartAssembly"] = type[1].Trim();
                item.Update();
            }
            new DALTEDORTypcalEventReceiver().FeatureActivated(new SPFeatureReceiverProperties(root.Features.Add(new Guid("38d72049-b751-410a-a3b6-d9d0f4ffcb30"))));
            var web = root.Webs.Add("stationery", "Канцтовары", "", 1049, "STS#0", false, false);
            // The context is moved to the subweb before the stationery feature runs, so it matches
            // the web the feature is activated on.
            SPContext.Current = new SPContext { Web = web };
            new StationeryFeatureReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("ad8ff4ce-8929-4ee7-ab48-162a77c78ce3"))));
            // The category receiver fills the catalog link on add. The order receiver checks
            // status changes on update.
            web.Lists["Категории"].EventReceivers.Add(SPEventReceiverType.ItemAdded, "DALTEDOR.OrderStationery", typeof(StationerySectionsReceiver.StationerySectionsReceiver).FullName);
            // global:: is needed because, inside DALTEDOR.OrderStationery.Tests, a bare
            // OrderStationery would resolve to DALTEDOR.OrderStationery first.
            web.Lists["Заказы"].EventReceivers.Add(SPEventReceiverType.ItemUpdating, "DALTEDOR.OrderStationery", typeof(global::OrderStationery.StationeryOrdersReceiver.StationeryOrdersReceiver).FullName);
            return web;
        }

        /// <summary>
        /// All fields are set before a single Update. The item is then read again by ID so that
        /// values written by receivers are visible. With no values it adds a blank item.
        /// </summary>
        private static SPListItem Add(SPList list, params (string Field, object Value)[] values)
        {
            var item = list.AddItem();
            foreach (var (field, value) in values) item[field] = value;
            item.Update();
            return list.GetItemById(item.ID);
        }

        /// <summary>
        /// The single Update runs the ItemUpdating receiver, so a refused change surfaces here as
        /// an SPException.
        /// </summary>
        private static void SetStatus(SPWeb web, int orderId, string status)
        {
            var order = web.Lists["Заказы"].GetItemById(orderId);
            order["Status"] = status;
            order.Update();
        }

        /// <summary>The web part's control posted back with the hidden field, as its button's click does.</summary>
        private class PostedControl : StationeryWPUserControl
        {
            /// <summary>
            /// The subclass reaches the control's protected hidden field and click handler. The
            /// order string lists "catalog ID,count;" pairs, so "5,3;6,10;" means 3 of item 5 and
            /// 10 of item 6.
            /// </summary>
            public void Post(string order)
            {
                hdnOrder = new HiddenField { Value = order };
                btnCreate_Click(this, EventArgs.Empty);
            }
        }

        /// <summary>A request whose response body is kept.</summary>
        private class Request : System.Web.Hosting.SimpleWorkerRequest
        {
            public Request(string page, string query) : base(page, query, TextWriter.Null) { }
            public MemoryStream Body { get; } = new MemoryStream();
            /// <summary>
            /// The base class writes to TextWriter.Null; this override keeps the response bytes in
            /// Body so the test can open the workbook the page sends.
            /// </summary>
            public override void SendResponseFromMemory(byte[] data, int length) => Body.Write(data, 0, length);
        }

        /// <summary>The page with the current request's context, as ASP.NET's ProcessRequest gives it.</summary>
        private static T RequestPage<T>(T page) where T : Page
        {
            var context = HttpContext.Current;
            // Fields are matched by type, not name, so every non-public instance field of Page
            // that holds an HttpContext, HttpRequest or HttpResponse gets the current request's
            // object.
            foreach (var field in typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (field.FieldType == typeof(HttpContext)) field.SetValue(page, context);
                else if (field.FieldType == typeof(HttpRequest)) field.SetValue(page, context.Request);
                else if (field.FieldType == typeof(HttpResponse)) field.SetValue(page, context.Response);
            return page;
        }

        private static int PlaceOrder(SPWeb web, string order)
        {
            // The request is for the catalog view under the subweb. The response writes to a
            // StringWriter, so the redirect set by the handler can be read afterwards.
            HttpContext.Current = new HttpContext(new HttpRequest("", web.Url + "/Lists/Catalog/BySections.aspx", ""), new HttpResponse(new StringWriter()));
            var page = RequestPage(new Page());
            var control = new PostedControl();
            page.Controls.Add(control);
            control.Page = page;
            control.Post(order);
            // Each test installs a new web, so the highest ID in "Заказы" is the order just
            // created.
            return web.Lists["Заказы"].Items.Cast<SPListItem>().Max(i => i.ID);
        }

        [Fact]
        public void StationeryFeature_InstallsTheListsTheOrderTemplateAndThePermissions()
        {
            var web = Install();

            foreach (var title in new[] { "Каталог", "Категории", "Заказы", "Элементы заказов", "Библиотека шаблонов канцтоваров" })
                Assert.NotNull(web.Lists.TryGetList(title));
            Assert.True(web.GetFile("StationeryTemplateLibrary/Order.xls").Exists);
            var orders = web.Lists["Заказы"];
            Assert.True(orders.HasUniqueRoleAssignments);
            Assert.Contains(orders.RoleAssignments.Cast<SPRoleAssignment>(), a => a.Member.Name == ResponsibleGroup);
        }

        [Fact]
        public void AddingACategory_LinksItToTheCatalogViewOfTheCategory()
        {
            var web = Install();

            var section = Add(web.Lists["Категории"], ("Title", "Бумага"));

            var link = new SPFieldUrlValue((string)section["CatalogLink"]);
            // Worked link: a category with ID n links to the web URL +
            // "/Lists/Catalog/BySections.aspx?sectionId=n", with the category's title as the
            // description.
            Assert.Equal(web.Url + "/Lists/Catalog/BySections.aspx?sectionId=" + section.ID, link.Url);
            Assert.Equal("Бумага", link.Description);
        }

        [Fact]
        public void CreateButton_AddsTheOrderWithItsLinesAndShowsIt()
        {
            var web = Install();
            var section = Add(web.Lists["Категории"], ("Title", "Бумага"));
            var paper = Add(web.Lists["Каталог"], ("Title", "Бумага А4"), ("Section", new SPFieldLookupValue(section.ID, "Бумага")), ("Nomenclature", "P-4"));
            var pen = Add(web.Lists["Каталог"], ("Title", "Ручка"), ("Section", new SPFieldLookupValue(section.ID, "Бумага")), ("Nomenclature", "R-1"));

            // Two lines, 3 of paper and 10 pens. They are expected in that order, each linked to
            // the new order in status "Новый", followed by a redirect to the order's display form.
            var orderId = PlaceOrder(web, paper.ID + ",3;" + pen.ID + ",10;");

            Assert.Equal("Новый", web.Lists["Заказы"].GetItemById(orderId)["Status"]);
            var lines = web.Lists["Элементы заказов"].Items.Cast<SPListItem>().ToList();
            Assert.Equal(new[] { paper.ID + ":3", pen.ID + ":10" },
                lines.Select(l => new SPFieldLookupValue((string)l["CatalogElement"]).LookupId + ":" + Convert.ToInt32(l["Number"])));
            Assert.All(lines, l => Assert.Equal(orderId, new SPFieldLookupValue((string)l["StationeryOrder"]).LookupId));
            Assert.EndsWith("DispForm.aspx?ID=" + orderId, HttpContext.Current.Response.RedirectLocation);
        }

        [Fact]
        public void OrderStatus_OnlyTheResponsibleGroupApprovesANewOrder()
        {
            var web = Install();
            var orderId = Add(web.Lists["Заказы"]).ID;
            var user = web.EnsureUser(@"CONTOSO\ivanov");

            // Updates now run as a user outside the responsible group, and that user's change to
            // "Принят" is refused. Once the user is added to the group, the same change goes
            // through.
            CurrentUser.Login = user.LoginName;
            var refused = Assert.Throws<SPException>(() => SetStatus(web, orderId, "Принят"));
            Assert.Contains("Одобрена", refused.Message);

            web.SiteGroups[ResponsibleGroup].AddUser(user);
            SetStatus(web, orderId, "Принят");
            Assert.Equal("Принят", web.Lists["Заказы"].GetItemById(orderId)["Status"]);
        }

        [Fact]
        public void OrderStatus_ANewOrderIsApprovedBeforeItIsDone()
        {
            var web = Install();
            var orderId = Add(web.Lists["Заказы"]).ID;

            var refused = Assert.Throws<SPException>(() => SetStatus(web, orderId, "Выполнен"));

            // Moving straight to "Выполнен" is refused, and the message is compared in full.
            Assert.Equal("Новая заявка сначала должна быть одобрена.", refused.Message);
        }

        [Theory]
        [InlineData("Отменен")]
        [InlineData("Отклонен")]
        [InlineData("Выполнен")]
        public void OrderStatus_AClosedOrderKeepsItsStatus(string closed)
        {
            var web = Install();
            // Only updates are checked by the order receiver, so a closed status can be set when
            // the item is added; the later change back to "Новый" is the one refused.
            var orderId = Add(web.Lists["Заказы"], ("Status", closed)).ID;

            Assert.Throws<SPException>(() => SetStatus(web, orderId, "Новый"));
        }

        [Fact]
        public void OrderStatus_AnApprovedOrderOnlyBecomesDone()
        {
            var web = Install();
            var orderId = Add(web.Lists["Заказы"], ("Status", "Принят")).ID;

            // An accepted order cannot be cancelled, but it can move to "Выполнен".
            Assert.Throws<SPException>(() => SetStatus(web, orderId, "Отменен"));
            SetStatus(web, orderId, "Выполнен");
            Assert.Equal("Выполнен", web.Lists["Заказы"].GetItemById(orderId)["Status"]);
        }

        [Fact]
        public void AcceptedView_ShowsOnlyTheAcceptedOrders()
        {
            var web = Install();
            var orders = web.Lists["Заказы"];
            var accepted = Add(orders, ("Status", "Принят")).ID;
            Add(orders, ("Status", "Новый"));
            Add(orders, ("Status", "Отклонен"));

            var view = orders.Views.Cast<SPView>().Single(v => v.Title == "Принятые");

            // The view's CAML query, run through SPQuery, must return only the "Принят" order out
            // of the three.
            Assert.Equal(new[] { accepted }, orders.GetItems(new SPQuery { Query = view.Query }).Cast<SPListItem>().Select(i => i.ID));
        }

        /// <summary>The report page, its Page_Load raised as ASP.NET does.</summary>
        private class ReportPage : StationeryReport
        {
            /// <summary>
            /// Exposes the page's protected Page_Load so the test can run it directly.
            /// </summary>
            public void Load() => Page_Load(this, EventArgs.Empty);
        }

        [Fact]
        public void StationeryReport_ShowsTheErrorWhenTheOrderIdIsNotANumber()
        {
            Install();
            // "abc" cannot be read as an order ID; the page is expected to answer with status 500.
            var request = new Request("DALTEDOR.OrderStationery/StationeryReport.aspx", "orderId=abc");
            HttpContext.Current = new HttpContext(request);

            try
            {
                RequestPage(new ReportPage()).Load();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.End aborts the thread. Without ResetAbort the abort would be raised
                // again when the catch block ends, and the asserts would never run.
                System.Threading.Thread.ResetAbort(); // Response.End
            }

            // RequestPage gave the page this same context, so the status the page set is read
            // here.
            Assert.Equal(500, HttpContext.Current.Response.StatusCode);
        }

        [Fact]
        public void StationeryReport_SendsTheOrderFormAndMarksTheOrdersDone()
        {
            var web = Install();
            var root = web.Site.RootWeb;
            var department = Add(root.Lists["Структура компании"], ("Title", "Бухгалтерия"));
            var owner = root.EnsureUser(Owner);
            // The address book entry links the owner to the department "Бухгалтерия", which is
            // expected later in the form's row.
            Add(root.Lists["Адресная книга"], ("Title", "Владелец"), ("UserLookup", new SPFieldUserValue(root, owner.ID, owner.Name)), ("DepartmentLookup", new SPFieldLookupValue(department.ID, "Бухгалтерия")));
            var section = Add(web.Lists["Категории"], ("Title", "Бумага"));
            var paper = Add(web.Lists["Каталог"], ("Title", "Бумага А4"), ("Section", new SPFieldLookupValue(section.ID, "Бумага")), ("Nomenclature", "P-4"), ("Description", "500 листов"));
            var orderId = PlaceOrder(web, paper.ID + ",3;");
            // The order is accepted first, because a new order cannot go straight to "Выполнен",
            // which is the status the report sets.
            SetStatus(web, orderId, "Принят");
            var request = new Request("DALTEDOR.OrderStationery/StationeryReport.aspx", "orderId=" + orderId);
            HttpContext.Current = new HttpContext(request);

            try
            {
                RequestPage(new StationeryReport()).GenerateBlank(new[] { orderId });
            }
            catch (System.Threading.ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort(); // Response.End
            }

            // Flush sends any output still buffered through the worker request into request.Body
            // before the workbook is read from it.
            HttpContext.Current.Response.Flush();
            var sheet = new HSSFWorkbook(new MemoryStream(request.Body.ToArray())).GetSheetAt(0);
            var row = sheet.GetRow(2);
            // Row index 2 holds the order line: catalog title, nomenclature, quantity, an empty
            // column, the orderer's name, the department and the description. The order is then
            // marked "Выполнен".
            Assert.Equal(new[] { "Бумага А4", "P-4", "3", "", "Владелец", "Бухгалтерия", "500 листов" }, Enumerable.Range(0, 7).Select(i => row.GetCell(i).StringCellValue));
            Assert.Equal("Выполнен", web.Lists["Заказы"].GetItemById(orderId)["Status"]);
        }

        [Fact]
        public void StationeryReport_ShowsALineWithoutCatalogElementBlank()
        {
            var web = Install();
            var orderId = Add(web.Lists["Заказы"], ("Status", "Принят")).ID;
            // The line has a quantity but no CatalogElement, so the form must still write a row,
            // with an empty title and nomenclature.
            Add(web.Lists["Элементы заказов"], ("StationeryOrder", new SPFieldLookupValue(orderId, orderId.ToString())), ("Number", 2));
            var request = new Request("DALTEDOR.OrderStationery/StationeryReport.aspx", "orderId=" + orderId);
            HttpContext.Current = new HttpContext(request);

            try
            {
                RequestPage(new StationeryReport()).GenerateBlank(new[] { orderId });
            }
            catch (System.Threading.ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort(); // Response.End
            }

            HttpContext.Current.Response.Flush();
            var row = new HSSFWorkbook(new MemoryStream(request.Body.ToArray())).GetSheetAt(0).GetRow(2);
            Assert.Equal(new[] { "", "", "2" }, Enumerable.Range(0, 3).Select(i => row.GetCell(i).StringCellValue));
        }
    }
}
