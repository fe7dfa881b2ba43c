/*
 * Tests that a SecurityPolicy is applied by ElevatedPrivilegesSecurityManager to each securable
 * object, given a SecurityContext naming that object's web, list and item. The policy is built
 * from conditions on webs, lists, items and folders, each tied to role assignments. An object that
 * matches a condition is expected to get exactly that rule's assignments; an object that matches
 * none keeps inherited permissions; and an InheritPermissions rule restores inheritance.
 * Assignments flattens role assignments into sorted "member:roles" strings so that expectations
 * compare as plain arrays.
 */
using System;
using System.Linq;
using DALTEDOR.Security;
using DALTEDOR.Security.SecurityConditions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace DALTEDOR.SharePoint.Tests
{
    public class SecurityPolicyTests
    {
        private const string Owner = @"CONTOSO\owner";

        internal static SPSite CreateSite()
        {
            var url = "http://intranet.test/sites/s" + Guid.NewGuid().ToString("N");
            return SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", Owner, "Владелец", "owner@contoso.test");
        }

        /// <summary>
        /// Sorting makes each comparison independent of the order in which assignments were added.
        /// Roles for one member are joined with commas in binding order.
        /// </summary>
        private static string[] Assignments(SPSecurableObject securable) =>
            securable.RoleAssignments.Cast<SPRoleAssignment>()
                .Select(a => a.Member.Name + ":" + string.Join(",", a.RoleDefinitionBindings.Cast<SPRoleDefinition>().Select(d => d.Name)))
                .OrderBy(s => s).ToArray();

        [Fact]
        public void PolicyIsAppliedToWebListItemAndFolder()
        {
            var policy = new SecurityPolicy();
            // The web rule grants two permissions: a fixed group name, and a name built from the
            // context's web title. For example, "Отдел продаж" becomes "Отдел продаж -
            // сотрудники".
            policy.Condition(new WebCondition(web => web.Title == "Отдел продаж"))
                .Permission("Администраторы", SPRoleType.Administrator)
                .DynamicPermission(context => context.Web.Title + " - сотрудники", SPRoleType.Contributor);
            policy.Condition(new ListCondition(list => list.Title == "Заявки"))
                .Permission("Все пользователи", SPRoleType.Reader);
            // Chaining a list condition with an item condition narrows the rule to items titled
            // "Секретно" inside lists titled "Заявки".
            policy.Condition(new ListCondition(list => list.Title == "Заявки")).Condition(new ListItemCondition(item => item.Title == "Секретно"))
                .Permission(Owner, SPRoleType.Editor);
            policy.Condition(new FolderCondition(folder => folder.Name == "Архив"))
                .Permission("Архивариусы", SPRoleType.Reader);

            using (var site = CreateSite())
            using (var web = site.RootWeb.Webs.Add("sales", "Отдел продаж", "", 1049, "STS#0", false, false))
            {
                var requests = web.Lists[web.Lists.Add("Заявки", "", SPListTemplateType.GenericList)];
                var other = web.Lists[web.Lists.Add("Новости", "", SPListTemplateType.GenericList)];
                var item = requests.AddItem();
                item["Title"] = "Секретно";
                item.Update();
                // Creates folder "Архив" at the list root and an item "note" inside it. Only the
                // folder is passed to the manager.
                var folderItem = requests.Items.Add(requests.RootFolder.ServerRelativeUrl, SPFileSystemObjectType.Folder, "Архив");
                folderItem.Update();
                var inFolder = requests.Items.Add(folderItem.Folder.ServerRelativeUrl, SPFileSystemObjectType.File, "note");
                inFolder.Update();

                var manager = new ElevatedPrivilegesSecurityManager();
                // Each call passes a context that matches the object: the web alone, then web and
                // list, then web, list and item. The folder is applied with its own list item as
                // the context item.
                manager.AssignPermissions(web, new SecurityContext(web), policy);
                manager.AssignPermissions(requests, new SecurityContext(web, requests), policy);
                manager.AssignPermissions(other, new SecurityContext(web, other), policy);
                manager.AssignPermissions(item, new SecurityContext(web, requests, item), policy);
                manager.AssignPermissions(folderItem.Folder, new SecurityContext(web, requests, folderItem), policy);

                // Role types map to definition names here: Administrator to Full Control,
                // Contributor to Contribute, Reader to Read, and Editor to Edit.
                Assert.Equal(new[] { "Администраторы:Full Control", "Отдел продаж - сотрудники:Contribute" }, Assignments(web));
                Assert.Equal(new[] { "Все пользователи:Read" }, Assignments(web.Lists[requests.ID]));
                // "Новости" matches no condition, so it keeps inherited permissions instead of
                // getting unique ones.
                Assert.False(web.Lists[other.ID].HasUniqueRoleAssignments);
                // The owner login shows up under the display name "Владелец", which was given when
                // the site was created.
                Assert.Equal(new[] { "Владелец:Edit" }, Assignments(requests.GetItemById(item.ID)));
                Assert.Equal(new[] { "Архивариусы:Read" }, Assignments(requests.GetItemById(folderItem.ID)));
                // The item inside the folder was never passed to the manager, yet it reports the
                // folder's assignments.
                Assert.Equal(new[] { "Архивариусы:Read" }, Assignments(requests.GetItemById(inFolder.ID)));
            }
        }

        [Fact]
        public void InheritingRecordResetsUniquePermissions()
        {
            var policy = new SecurityPolicy();
            policy.Condition(new ListCondition(list => list.Title == "Заявки")).InheritPermissions();

            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var list = web.Lists[web.Lists.Add("Заявки", "", SPListTemplateType.GenericList)];
                // BreakRoleInheritance(false) gives the list unique assignments without copying
                // the parent's. The owner's Full Control asserted below can therefore only come
                // from inheriting the web's assignments again.
                list.BreakRoleInheritance(false);

                new ElevatedPrivilegesSecurityManager().AssignPermissions(list, new SecurityContext(web, list), policy);

                Assert.False(web.Lists[list.ID].HasUniqueRoleAssignments);
                Assert.Equal(new[] { "Владелец:Full Control" }, Assignments(list));
            }
        }
    }
}
