/*
 * Tests the phone book feature by installing it on a new site and checking its lists, columns,
 * views, list receivers, web parts and user picture page. Install prepares the pages and web part
 * gallery entries, activates the feature and binds the absence receiver. Add writes an item and
 * returns a re-read copy, so values set by receivers during the save are visible. Render takes a
 * web part through Init and Load by reflection and returns the HTML of its contents, using Step to
 * call the non-public lifecycle methods of Control.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DALTEDOR.Phones.Layouts.DALTEDOR.Phones;
using DALTEDOR.Phones.Xml2SpLoader.Features.DALTEDOR.Typcal.Phones;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace DALTEDOR.Phones.Tests
{
    public class PhonesTests
    {
        private const string Owner = @"CONTOSO\owner";

        /// <summary>The phone book feature activated on a new site, as the example host does it: the site template's pages,
        /// the feature's web part gallery files, its receiver, then its absence receiver bound to the calendar list.</summary>
        private static SPWeb Install()
        {
            var url = "http://p" + Guid.NewGuid().ToString("N") + ".test";
            var web = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", Owner, "Владелец", "owner@contoso.test").RootWeb;
            SPContext.Current = new SPContext { Web = web };
            // Empty pages are created at the two URLs whose web parts the tests later look up and
            // render.
            web.Files.Add("welcome.aspx", new byte[0], true);
            web.Files.Add("SitePages/Адресная книга.aspx", new byte[0], true);
            // Each gallery entry names a type whose namespace part and class both equal the part
            // name, in the DALTEDOR.Phones assembly: for DaltedorBirthday this gives
            // DALTEDOR.Phones.DaltedorBirthday.DaltedorBirthday.
            foreach (var name in new[] { "DaltedorBirthday", "DaltedorDepartmentTree" })
            {
                var item = web.Site.RootWeb.GetCatalog(SPListTemplateType.WebPartCatalog).RootFolder.Files.Add("DALTEDOR.Phones_" + name + ".webpart", new byte[0], true).Item;
                item["WebPartTypeName"] = "DALTEDOR.Phones." + name + "." + name;
                item["WebPartAssembly"] = "DALTEDOR.Phones";
                item.Update();
            }
            new DALTEDORTypcalEventReceiver().FeatureActivated(new SPFeatureReceiverProperties(web.Features.Add(new Guid("38d72049-b751-410a-a3b6-d9d0f4ffcb30"))));
            var leaves = web.Lists["Отсутствующие сотрудники"];
            // Binding both added and updated events lets a new absence and a changed one both get
            // their title rebuilt, as the absence title tests check.
            leaves.EventReceivers.Add(SPEventReceiverType.ItemAdded, "DALTEDOR.Phones", typeof(EmployeeLeavesReceiver.EmployeeLeavesReceiver).FullName);
            leaves.EventReceivers.Add(SPEventReceiverType.ItemUpdated, "DALTEDOR.Phones", typeof(EmployeeLeavesReceiver.EmployeeLeavesReceiver).FullName);
            return web;
        }

        private static SPListItem Add(SPList list, params (string Field, object Value)[] values)
        {
            var item = list.AddItem();
            foreach (var (field, value) in values) item[field] = value;
            item.Update();
            // Returns a fresh read by ID rather than the saved item, so fields filled in during
            // Update, such as the birthday sort values or the absence title, show in the result.
            return list.GetItemById(item.ID);
        }

        /// <summary>Renders the part as the page's zone does: through Init and Load, then its contents (see the host's render-webpart).</summary>
        private static string Render(SPWeb web, string pageUrl, string title, Action<WebPart> set = null)
        {
            using (var manager = web.GetLimitedWebPartManager(pageUrl, PersonalizationScope.Shared))
            {
                var part = manager.WebParts.Cast<WebPart>().Single(p => p.Title == title);
                // The callback runs before any lifecycle step, so values it assigns or handlers it
                // attaches are in place when the part initialises and loads.
                set?.Invoke(part);
                var zone = new PlaceHolder();
                // The zone goes through Init, with no naming container, and then Load; a control
                // added to a container already past these stages catches up on them as it is
                // added, so the Controls.Add below runs the part's own Init and Load.
                Step(zone, "InitRecursive", (Control)null);
                Step(zone, "LoadRecursive");
                try { zone.Controls.Add(part); }
                catch (NotImplementedException e) when (e.TargetSite?.DeclaringType == typeof(Part)) { Step(part, "DataBind", true); }
                var html = new StringWriter();
                // RenderContents is protected on WebControl and is reached by reflection; it
                // writes only the inner contents, without the part's own begin and end tag.
                typeof(WebControl).GetMethod("RenderContents", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(part, new object[] { new HtmlTextWriter(html) });
                return html.ToString();
            }
        }

        private static void Step(Control control, string name, params object[] arguments)
        {
            try
            {
                // Lookup is by name and argument types, and a null argument counts as Control, so
                // InitRecursive(null) finds the overload taking a naming container. With no
                // arguments Invoke gets null.
                typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, arguments.Select(a => a?.GetType() ?? typeof(Control)).ToArray(), null)
                    .Invoke(control, arguments.Length == 0 ? null : arguments);
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Fact]
        public void ActivatingTheFeatureInstallsThePhoneBookAndAbsences()
        {
            var web = Install();

            Assert.NotNull(web.Lists.TryGetList("Адресная книга"));
            Assert.NotNull(web.Lists.TryGetList("Структура компании"));
            Assert.NotNull(web.Lists.TryGetList("Планы офиса"));
            Assert.NotNull(web.Lists.TryGetList("Отсутствующие сотрудники"));
            Assert.Contains(web.Lists["Адресная книга"].EventReceivers.Cast<SPEventReceiverDefinition>(),
                r => r.Type == SPEventReceiverType.ItemAdding && r.Class == "DALTEDOR.Phones.PhonesEventReceivers.PhonesEventReceiver");
            using (var manager = web.GetLimitedWebPartManager("welcome.aspx", PersonalizationScope.Shared))
                Assert.Contains(manager.WebParts.Cast<WebPart>(), p => p.Title == "Дни рождения" && p is DaltedorBirthday.DaltedorBirthday);
        }

        [Fact]
        public void DepartmentTreeWebPartNestsDepartmentsUnderTheirParent()
        {
            var web = Install();
            var departments = web.Lists["Структура компании"];
            var company = Add(departments, ("Title", "Компания"));
            // The company is the list's first item and the department its second, so their display
            // URLs end in ID=1 and ID=2.
            Add(departments, ("Title", "ИТ"), ("ParentDepartment", new SPFieldLookupValue(company.ID, "Компания")));

            var html = Render(web, "SitePages/Адресная книга.aspx", "Организационная структура");

            Assert.Contains("<ul><li id='" + company.UniqueId + "' rel='root' ><a data-url='" + web.Url + "/Lists/Departments/DispForm.aspx?ID=1'>", html);
            Assert.Contains("<ul><li id='", html.Substring(html.IndexOf("rel='root'")));
            Assert.Contains(" rel='team' ><a data-url='" + web.Url + "/Lists/Departments/DispForm.aspx?ID=2'>", html);
            Assert.Contains("</a></li></ul></li></ul>", html); // the leaf has no empty list of children
            Assert.Contains("getTreeOpenDepthValue = function () {\r\n        return 2;", html);
        }

        [Fact]
        public void BirthdayWebPartEmitsItsFlag()
        {
            var web = Install();

            var html = Render(web, "welcome.aspx", "Дни рождения", part => ((DaltedorBirthday.DaltedorBirthday)part).isAlwaysShowBirthday = true);

            Assert.Contains("<div id='birthdays'></div>", html);
            Assert.Matches("<input type=\"hidden\" id=\"[^\"]*_hiddenProp\"[^>]* value=\"1\"", html);
        }

        [Fact]
        public void DepartmentTreeOfASiteWithoutTheDepartmentsListShowsNoErrorText()
        {
            // A bare site without the feature, so the departments list does not exist.
            var url = "http://p" + Guid.NewGuid().ToString("N") + ".test";
            var web = SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", Owner, "Владелец", "owner@contoso.test").RootWeb;

            var tree = new DALTEDOR.Phones.BL.Service.DepartmentTreeDataService().Get(web, false);

            Assert.DoesNotContain("Exception", tree);
        }

        [Fact]
        public void BirthdayWebPartGivesItsFlagToTheScriptAsABoolean()
        {
            var web = Install();

            // Unlike the previous birthday test, the part also data-binds during Load; the script
            // must still get the flag as the literal true and not as 1.
            var html = Render(web, "welcome.aspx", "Дни рождения", part =>
            {
                ((DaltedorBirthday.DaltedorBirthday)part).isAlwaysShowBirthday = true;
                part.Load += (sender, e) => part.DataBind(); // as a page that data-binds its controls
            });

            Assert.Contains("getBirthdayViewType = function () {\r\n        return true;", html);
        }

        [Fact]
        public void BirthdayDayColumnHasItsOwnNameBesideTheBirthday()
        {
            var phones = Install().Lists["Адресная книга"];

            Assert.Equal("День рождения", phones.Fields.GetFieldByInternalName("Birthday").Title);
            Assert.Equal("День_рождения", phones.Fields.GetFieldByInternalName("BdDay").Title);
        }

        /// <summary>
        /// Runs only the view's CAML Query, so the view's row limit and columns play no part, and
        /// returns the matching item IDs in query order.
        /// </summary>
        private static int[] InView(SPList list, string view) =>
            list.GetItems(new SPQuery { Query = list.Views.Cast<SPView>().Single(v => v.Title == view).Query }).Cast<SPListItem>().Select(i => i.ID).ToArray();

        [Fact]
        public void LeaveViewsShowTheOngoingLeaveAsAbsentAndTheOngoingAndComingOnesAsNearest()
        {
            var web = Install();
            var employee = Add(web.Lists["Адресная книга"], ("Title", "Иванов"));
            var leaves = web.Lists["Отсутствующие сотрудники"];
            // Dates are relative to today: the first absence spans today, the second starts in a
            // week, and the third ended five days ago and must appear in neither view.
            var today = DateTime.Today;
            var ongoing = Add(leaves, ("Employee", new SPFieldLookupValue(employee.ID, "Иванов")), ("EventDate", today.AddDays(-1)), ("EndDate", today.AddDays(1))).ID;
            var coming = Add(leaves, ("Employee", new SPFieldLookupValue(employee.ID, "Иванов")), ("EventDate", today.AddDays(7)), ("EndDate", today.AddDays(10))).ID;
            Add(leaves, ("Employee", new SPFieldLookupValue(employee.ID, "Иванов")), ("EventDate", today.AddDays(-10)), ("EndDate", today.AddDays(-5)));

            Assert.Equal(new[] { ongoing }, InView(leaves, "Сейчас отсутствуют"));
            Assert.Equal(new[] { ongoing, coming }, InView(leaves, "Ближайшее время"));
        }

        [Fact]
        public void AddingAnEmployeeSetsTheBirthdaySortFields()
        {
            var phones = Install().Lists["Адресная книга"];

            // A noon UTC time stays on 17 March under any offset up to twelve hours; the month
            // field joins the two-digit month with the month's name and a dot.
            var employee = Add(phones, ("Title", "Иванов"), ("Birthday", new DateTime(1985, 3, 17, 12, 0, 0, DateTimeKind.Utc)));

            Assert.Equal("03.Март", employee["BdMonth"]);
            Assert.Equal(17, Convert.ToInt32(employee["BdDay"]));
        }

        [Fact]
        public void BirthdaySortFieldsFollowChangesAndPutEmployeesWithoutBirthdayLast()
        {
            var phones = Install().Lists["Адресная книга"];

            var unknown = Add(phones, ("Title", "Петров"));
            // Even with no birthday both fields are filled, month 12 and day 30, which places such
            // employees at the end of December in a month-then-day sort.
            Assert.Equal("12.Декабрь", unknown["BdMonth"]);
            Assert.Equal(30, Convert.ToInt32(unknown["BdDay"]));

            // Setting the birthday on an existing item recomputes both fields on update.
            unknown["Birthday"] = new DateTime(1990, 7, 1, 12, 0, 0, DateTimeKind.Utc);
            unknown.Update();
            var changed = phones.GetItemById(unknown.ID);
            Assert.Equal("07.Июль", changed["BdMonth"]);
            Assert.Equal(1, Convert.ToInt32(changed["BdDay"]));
        }

        [Fact]
        public void AbsenceTitleIsEmployeeAndCategory()
        {
            var web = Install();
            var employee = Add(web.Lists["Адресная книга"], ("Title", "Иванов"));

            // The lookup text differs from the employee item's Title, and the absence title is
            // built from the lookup text, then a space and the category in brackets.
            var leave = Add(web.Lists["Отсутствующие сотрудники"], ("Employee", new SPFieldLookupValue(employee.ID, "Иванов Пётр")), ("Category", "В командировке"));

            Assert.Equal("Иванов Пётр (В командировке)", leave["Title"]);
        }

        [Fact]
        public void AbsenceTitleWithoutCategoryIsTheEmployeeAndFollowsChanges()
        {
            var web = Install();
            var employee = Add(web.Lists["Адресная книга"], ("Title", "Иванов"));
            var leaves = web.Lists["Отсутствующие сотрудники"];

            var leave = Add(leaves, ("Employee", new SPFieldLookupValue(employee.ID, "Иванов Пётр")));
            Assert.Equal("Иванов Пётр", leave["Title"]);

            // Adding a category later makes the update rebuild the title with it.
            leave["Category"] = "Отпуск без содержания";
            leave.Update();
            Assert.Equal("Иванов Пётр (Отпуск без содержания)", leaves.GetItemById(leave.ID)["Title"]);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UserPictureIsTheCurrentUsersPhotoOrThePlaceholder(bool hasPhoto)
        {
            var web = Install();
            // The array starts with the first four bytes of the PNG signature; the remaining bytes
            // only make it differ from the placeholder.
            var photo = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 1, 2, 3 };
            web.Lists["Планы офиса"].RootFolder.Files.Add("owner.png", photo, true);
            // The entry ties the current user to the uploaded photo, or to no photo when hasPhoto
            // is false.
            Add(web.Lists["Адресная книга"], ("Title", "Владелец"), ("UserLookup", new SPFieldUserValue(web, web.CurrentUser.ID, web.CurrentUser.Name)),
                ("_Photo", hasPhoto ? new SPFieldUrlValue { Url = web.Url + "/OfficePlans/owner.png", Description = "Фото" } : null));

            var page = new UserPicture();
            // The page writes its response into this request object, whose Headers and Body the
            // assertions read.
            var request = new PageRequest("/_layouts/15/DALTEDOR.Phones/UserPicture.aspx");
            HttpContext.Current = new HttpContext(request);
            try
            {
                // Page_Load is non-public, so reflection calls it directly, outside the page
                // lifecycle, with the page itself as sender.
                page.GetType().GetMethod("Page_Load", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { page, EventArgs.Empty });
                // Flush moves the buffered headers and body into the request before the context is
                // cleared.
                HttpContext.Current.Response.Flush();
            }
            finally
            {
                // Cleared in finally so a failing page does not leave the static context set for
                // the following tests.
                HttpContext.Current = null;
            }

            Assert.Contains("Content-Type: image/png", request.Headers);
            // The placeholder is the image under TEMPLATE/IMAGES in the test output directory;
            // both cases must be served as image/png.
            var placeholder = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "IMAGES", "PersonPlaceholder.32x32x32.png"));
            Assert.Equal(hasPhoto ? photo : placeholder, request.Body.ToArray());
        }

    }
}
