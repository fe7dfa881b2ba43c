using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using DALTEDOR.AB.Common.SP10.Action;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.SP10.Service;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;

namespace DALTEDOR.AB.Common.Tests
{
    /// <summary>The services of the older SharePoint 2010 common layer (DALTEDOR.AB.Common.SP10) on the SharePoint stand-in.</summary>
    public class BaseServiceTests
    {
        private static SPSite CreateSite()
        {
            // The GUID in "N" form (32 hex digits, no hyphens) keeps each site URL unique, and the
            // site is added to the web application that this same URL looks up.
            var url = "http://localhost/sites/s" + Guid.NewGuid().ToString("N");
            return SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", @"CONTOSO\owner", "Владелец", "owner@contoso.test");
        }

        private static SPList AddRequests(SPWeb web)
        {
            // Lists.Add returns the new list's id, which the indexer then resolves to the list
            // itself.
            var list = web.Lists[web.Lists.Add("Заявки", "", SPListTemplateType.GenericList)];
            // Both user fields are optional (required is false), so an item may leave them empty,
            // which the receiver tests rely on.
            list.Fields.Add("Executor", SPFieldType.User, false);
            list.Fields.Add("Watchers", SPFieldType.User, false);
            return list;
        }

        #region Item event receivers

        [Fact]
        public void NewValueOfAFieldLeftEmptyOnANewItemIsEmpty()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                // ItemAdding with item id 0: the item does not exist yet, so only AfterProperties
                // can be read, and Executor was never set there.
                var adding = new SPItemEventProperties(SPEventReceiverType.ItemAdding, AddRequests(web), 0);
                adding.AfterProperties["Title"] = "Первая";

                // An unset field reads as the empty string rather than null.
                Assert.Equal("", new BaseEventReceiverService().GetNewValue(adding, "Executor"));
            }
        }

        [Fact]
        public void UserOfAUserFieldLeftEmptyOnANewItemIsNone()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var adding = new SPItemEventProperties(SPEventReceiverType.ItemAdding, AddRequests(web), 0);
                adding.AfterProperties["Title"] = "Первая";

                // Get gives null, not a user, when the user field is absent from AfterProperties.
                Assert.Null(new BaseUserService().Get(adding, "Executor"));
            }
        }

        [Fact]
        public void UsersOfAMultiUserFieldLeftEmptyOnANewItemAreNone()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var adding = new SPItemEventProperties(SPEventReceiverType.ItemAdding, AddRequests(web), 0);
                adding.AfterProperties["Title"] = "Первая";

                // For a multi-user field the result is an empty collection rather than null.
                Assert.Empty(new BaseUserService().GetUserValueCollection(adding, "Watchers"));
            }
        }

        [Fact]
        public void RightsForAnEmptyUserFieldAreSkippedInAReceiver()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var list = AddRequests(web);
                // The item is saved first so that ItemAdded can be built with its real id and
                // ListItem resolves to it.
                var item = list.AddItem();
                item["Title"] = "Первая";
                item.Update();
                var added = new SPItemEventProperties(SPEventReceiverType.ItemAdded, list, item.ID);
                // The role assignment count before the call; AddRights must leave it unchanged
                // because Executor holds no user.
                var assignments = added.ListItem.RoleAssignments.Count;

                new BaseListItemERSecurityService().AddRights(added, "Executor", "Contribute");

                Assert.Equal(assignments, added.ListItem.RoleAssignments.Count);
            }
        }

        #endregion

        [Fact]
        public void DocumentLibraryIsCreatedOnceAndRenamed()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var service = new BaseListService();

                service.CreateWithDisplayName(web, "Templates", "Шаблоны", SPListTemplateType.DocumentLibrary, true);
                // The same call again: the second one must neither add a second library nor fail.
                service.CreateWithDisplayName(web, "Templates", "Шаблоны", SPListTemplateType.DocumentLibrary, true);

                // Looked up by the relative URL "Templates", while the title has become the
                // display name.
                var library = service.GetByRelativeUrl(web, "Templates");
                Assert.Equal("Шаблоны", library.Title);
                Assert.True(library.OnQuickLaunch);
                // Exactly one list in the web has Templates as its root folder.
                Assert.Single(web.Lists.Cast<SPList>(), l => l.RootFolder.Url == "Templates");
            }
        }

        [Fact]
        public void QueryStringWithAValueWithoutAKeyIsConverted()
        {
            // "nokey" has no "=", so ParseQueryString files it under a null key;
            // ConvertQueryString drops that entry, leaving two.
            var result = new BasePageService().ConvertQueryString(HttpUtility.ParseQueryString("ListId=5&IsDlg=1&nokey"));

            Assert.Equal("5", result["ListId"]);
            Assert.Equal("1", result["IsDlg"]);
            Assert.Equal(2, result.Count);
        }

        [Fact]
        public void WebPropertyWithAnEmptyValueIsOverwritten()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                // The key is already present, with an empty value, so Add has to replace it rather
                // than keep the old entry.
                web.Properties.Add("daltedor_version", "");

                new BaseWebPropertyBagService().Add(web, "daltedor_version", "2");

                Assert.Equal("2", web.Properties["daltedor_version"]);
            }
        }

        [Fact]
        public void DialogCloseScriptKeepsAnApostropheInTheArgument()
        {
            // Only the wrapping is checked and that the raw apostrophe is gone, since an unescaped
            // one would end the JavaScript string literal early.
            var script = new BasePageDialogService().CreateCloseOkScript("O'Brien", false);

            Assert.StartsWith("window.frameElement.commitPopup('", script);
            Assert.EndsWith("');", script);
            Assert.DoesNotContain("O'Brien", script);
        }

        [Fact]
        public void ItemFieldTextIsHtmlEncodedInTheTemplate()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                var item = AddRequests(web).AddItem();
                // Angle brackets and an ampersand, each of which must come out as an HTML entity.
                item["Title"] = "Бумага <А4> & конверты";
                item.Update();
                var service = new BaseTemplateService();

                // Registers the item's columns as substitutions, so {ITEM:TITLE} resolves to the
                // Title field.
                service.AddColumnListSubstitution(item);

                Assert.Equal("<p>Бумага &lt;А4&gt; &amp; конверты</p>", service.Process(new StringBuilder("<p>{ITEM:TITLE}</p>")));
            }
        }

        /// <summary>
        /// A minimal action: Run starts the long operation with the action code Согласовать and an
        /// empty comment, and the override returns a result pointing at the list's AllItems page
        /// under the current web.
        /// </summary>
        private class ApproveAction : BaseExecAction
        {
            public void Run(LayoutsPageBase page) => ExecuteLongOp(page, "Согласовать", "");

            protected override LongOpResult ExecuteActionLongOp(LayoutsPageBase page, string actionCode, string userComment)
                => new LongOpResult { DestinationPageURL = SPContext.Current.Web.Url + "/Lists/Requests/AllItems.aspx" };
        }

        [Fact]
        public void SuccessfulActionOnAPageRedirectsToTheDestination()
        {
            using (var site = CreateSite())
            using (var web = site.OpenWeb())
            {
                // the application paths an ASP.NET host gives the domain, which Response.Redirect reads the configuration by
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
                AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
                AppDomain.CurrentDomain.SetData(".hostingInstallDir", System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory());
                // Cleared first so that no context left by an earlier test is present while the
                // page is constructed.
                HttpContext.Current = null;
                var page = new LayoutsPageBase();
                // A request for the Approve page with query ID=1; the response writes to a
                // StringWriter, so no output stream is needed.
                HttpContext.Current = new HttpContext(new HttpRequest("", web.Url + "/_layouts/DALTEDOR/Approve.aspx", "ID=1"), new HttpResponse(new StringWriter()));
                // The web from this test's site becomes the current one, which the action's
                // destination URL is built from.
                SPContext.Current = new SPContext { Web = web, IsPopUI = false };
                // as the pipeline runs a page's handler: there Response.End aborts the thread
                typeof(HttpContext).GetMethod("BeginTimeoutPossible", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(HttpContext.Current, null);
                try
                {
                    try
                    {
                        // Expected to end in a redirect, whose Response.End aborts the thread.
                        new ApproveAction().Run(page);
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        System.Threading.Thread.ResetAbort(); // Response.End
                    }

                    var response = HttpContext.Current.Response;
                    // A 302 to the destination, with a Message query parameter appended.
                    Assert.Equal(302, response.StatusCode);
                    Assert.StartsWith(web.Url + "/Lists/Requests/AllItems.aspx?Message=", response.RedirectLocation);
                }
                finally
                {
                    // Both statics are reset even when an assertion fails, since later tests would
                    // otherwise inherit this request and web.
                    HttpContext.Current = null;
                    SPContext.Current = null;
                }
            }
        }
    }
}
