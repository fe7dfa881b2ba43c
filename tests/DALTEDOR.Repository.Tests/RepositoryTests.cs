/*
 * Tests the generic repository layer on real site collections. A typed entity with lookup, user,
 * multi-user, date, enum and integer properties is mapped to list fields, saved, read back, built
 * from event receiver properties, queried with CAML filters, and an absence is found in a list
 * folder. CreateRepository wires a repository to the list by name through a field mapper, and each
 * test creates that list before using it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DALTEDOR.Caml;
using DALTEDOR.Phones.Repository;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace DALTEDOR.Repository.Tests
{
    /// <summary>
    /// Each value carries the text stored in the list; the round-trip test shows Approved saved as
    /// its Description rather than its name.
    /// </summary>
    public enum RequestStatus
    {
        [Description("Новая")]
        New,
        [Description("Одобрена")]
        Approved
    }

    /// <summary>
    /// Property names match the mapping targets in CreateRepository; Title and ID come from the
    /// base entity.
    /// </summary>
    public class RequestEntity : BaseGenericListEntity
    {
        public SPFieldLookupValue Department { get; set; }
        public SPFieldUserValue Applicant { get; set; }
        public SPFieldUserValueCollection Approvers { get; set; }
        public DateTime? DueDate { get; set; }
        public RequestStatus Status { get; set; }
        public int Days { get; set; }
    }

    /// <summary>
    /// An empty subclass that gives the generic repository a concrete type; its list access is set
    /// from outside, in CreateRepository.
    /// </summary>
    public class RequestRepository : BaseEntityRepository<RequestEntity>
    {
    }

    public class RepositoryTests
    {
        private const string Owner = @"CONTOSO\owner";

        private static SPSite CreateSite()
        {
            // A unique path keeps each test's site collection separate.
            var url = "http://intranet.test/sites/r" + Guid.NewGuid().ToString("N");
            return SPWebApplication.Lookup(new Uri(url)).Sites.Add(url, "Портал", "", 1049, "STS#0", Owner, "Владелец", "owner@contoso.test");
        }

        // Built the way the *Module classes of the Repository folders build theirs.
        private static RequestRepository CreateRepository()
        {
            return new RequestRepository
            {
                ListItemAccessor = new ListItemAccessor<RequestEntity>
                {
                    ListName = "Заявки",
                    ListItemFieldMapper = new ListItemFieldMapper(
                        new FieldToEntityPropertyMapping("ID", "ID", true),
                        new FieldToEntityPropertyMapping("Title", "Title"),
                        new FieldToEntityPropertyMapping("Department", "Department"),
                        new FieldToEntityPropertyMapping("Applicant", "Applicant"),
                        new FieldToEntityPropertyMapping("Approvers", "Approvers"),
                        new FieldToEntityPropertyMapping("DueDate", "DueDate"),
                        new FieldToEntityPropertyMapping("Status", "Status"),
                        new FieldToEntityPropertyMapping("Days", "Days"))
                }
            };
        }

        [Fact]
        public void EntityWithLookupUserAndDateFieldsRoundTrips()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                web.Lists.Add("Заявки", "", SPListTemplateType.GenericList);
                var owner = web.SiteUsers[Owner];
                var repository = CreateRepository();
                var entity = new RequestEntity
                {
                    Title = "Отпуск",
                    Department = new SPFieldLookupValue(3, "Бухгалтерия"),
                    Applicant = new SPFieldUserValue(web, owner.ID, owner.Name),
                    Approvers = new SPFieldUserValueCollection { new SPFieldUserValue(web, owner.ID, owner.Name), new SPFieldUserValue(web, 7, "Петров") },
                    DueDate = new DateTime(2026, 12, 24, 18, 30, 0),
                    Status = RequestStatus.Approved,
                    Days = 14
                };
                // Add writes the new item's ID back into the entity, which the following lines
                // use.
                repository.Add(entity, web);

                Assert.Equal("Одобрена", web.Lists["Заявки"].GetItemById(entity.ID)["Status"]);
                // A second SPSite object over the same URL reads through objects separate from the
                // writer's, so the values must come from what was stored.
                using (var other = new SPSite(site.Url))
                {
                    var read = CreateRepository().GetEntityById(other.OpenWeb(), entity.ID);
                    Assert.Equal("Отпуск", read.Title);
                    Assert.Equal(3, read.Department.LookupId);
                    Assert.Equal("Бухгалтерия", read.Department.LookupValue);
                    Assert.Equal(owner.ID, read.Applicant.LookupId);
                    // The multi-user value keeps both its order and the display names.
                    Assert.Equal(new[] { "Владелец", "Петров" }, read.Approvers.Select(a => a.LookupValue));
                    Assert.Equal(new DateTime(2026, 12, 24, 18, 30, 0), read.DueDate);
                    Assert.Equal(RequestStatus.Approved, read.Status);
                    Assert.Equal(14, read.Days);

                    // Clearing DueDate and changing Department, then reading through the first
                    // repository, checks that null is saved as no date and the new lookup replaces
                    // the old one.
                    read.DueDate = null;
                    read.Department = new SPFieldLookupValue(4, "Склад");
                    CreateRepository().Update(read, other.OpenWeb(), false);
                }

                var updated = repository.GetAllEntities(web, false).Single();
                Assert.Null(updated.DueDate);
                Assert.Equal(4, updated.Department.LookupId);

                repository.Delete(updated, web);
                Assert.Empty(repository.GetAllEntities(web, false));
            }
        }

        [Fact]
        public void EntityFromEventPropertiesTakesAfterPropertiesOverTheItem()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var list = web.Lists[web.Lists.Add("Заявки", "", SPListTemplateType.GenericList)];
                var repository = CreateRepository();
                var entity = new RequestEntity { Title = "Командировка", Department = new SPFieldLookupValue(3, "Бухгалтерия"), Status = RequestStatus.New, Days = 2 };
                repository.Add(entity, web);

                var updating = new SPItemEventProperties(SPEventReceiverType.ItemUpdating, list, entity.ID);
                updating.AfterProperties["Status"] = "Одобрена";
                // AfterProperties hold raw field text: a lookup as id;#value and a date as an ISO
                // UTC string, which the entity must read as lookup 5 and midnight on 30 December.
                updating.AfterProperties["Department"] = "5;#Склад";
                updating.AfterProperties["DueDate"] = "2026-12-30T00:00:00Z";
                IBaseEntityRepository byList = repository;
                // Through the non-generic interface, Create from the item gives the stored values,
                // while Create from the event properties takes AfterProperties first; Title and
                // ID, absent from AfterProperties, still come from the item.
                var before = (RequestEntity)byList.Create(web, updating.ListItem);
                var after = (RequestEntity)byList.Create(web, updating);

                Assert.Equal(RequestStatus.New, before.Status);
                Assert.Equal(RequestStatus.Approved, after.Status);
                Assert.Equal(5, after.Department.LookupId);
                Assert.Equal(new DateTime(2026, 12, 30), after.DueDate);
                Assert.Equal("Командировка", after.Title);
                Assert.Equal(entity.ID, after.ID);

                // An adding event has no item yet (ID 0), so the entity comes from AfterProperties
                // alone and has a null ListItem.
                var adding = new SPItemEventProperties(SPEventReceiverType.ItemAdding, list, 0);
                adding.AfterProperties["Title"] = "Новая";
                var added = repository.Create(web, adding);
                Assert.Equal(0, added.ID);
                Assert.Null(added.ListItem);
                Assert.Equal("Новая", added.Title);
            }
        }

        [Fact]
        public void CamlQueryWithAndOrFiltersReturnsTheMatchingItemsInOrder()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var list = web.Lists[web.Lists.Add("Заявки", "", SPListTemplateType.GenericList)];
                var repository = CreateRepository();
                // Items are added in order a to e, so on this new list they get IDs 1 to 5; every
                // due date is 15:00 on the given March day.
                Action<string, int, int, RequestStatus> add = (title, department, day, status) =>
                    repository.Add(new RequestEntity { Title = title, Department = new SPFieldLookupValue(department, "Отдел " + department), DueDate = new DateTime(2026, 3, day, 15, 0, 0), Status = status }, web);
                add("a", 1, 10, RequestStatus.New);
                add("b", 1, 20, RequestStatus.New);
                add("c", 2, 5, RequestStatus.Approved);
                add("d", 2, 12, RequestStatus.New);
                add("e", 1, 15, RequestStatus.Approved);

                // (Department = 1 AND DueDate <= 15.03) OR Status = "Одобрена", newest first.
                var query = new Query
                {
                    Where = new Filter(FilterType.Eq, "Department", 1, FilterValueType.Lookup)
                            * new Filter(FilterType.Leq, "DueDate", new DateTime(2026, 3, 15), FilterValueType.DateTime)
                            + new Filter(FilterType.Eq, "Status", "Одобрена", FilterValueType.Choice)
                };
                // C# gives * precedence over +, so the filter is the AND pair OR the status.
                // Trace: a (department 1, day 10) passes the AND pair; b (day 20) and d
                // (department 2, new) fail both parts; c and e pass on status. Newest first gives
                // e (15th), a (10th), c (5th).
                query.OrderBy.Add(new FieldReference("DueDate") { SortOrder = SortOrder.Descending });

                Assert.Equal(new[] { "e", "a", "c" }, repository.ListItemAccessor.GetEntities(query, web).Select(e => e.Title));
                // A row limit of 2 keeps the first two of the sorted result.
                Assert.Equal(new[] { "e", "a" }, repository.ListItemAccessor.GetEntities(query, web, 2).Select(e => e.Title));
                // IDs 2 and 4 are b and d; 9 has no item and simply does not appear.
                Assert.Equal(new[] { "b", "d" }, repository.GetEntitiesByIds(web, new[] { 2, 4, 9 }).Select(e => e.Title));
            }
        }

        [Fact]
        public void LeavedEmployeeIsFoundInFoldersByLookupAndCurrentDate()
        {
            using (var site = CreateSite())
            {
                var web = site.RootWeb;
                var list = web.Lists[web.Lists.Add("Отсутствующие сотрудники", "", SPListTemplateType.GenericList)];
                // The absences sit in a subfolder, so the lookup must search below the root folder
                // to find them.
                var folder = list.Items.Add(list.RootFolder.ServerRelativeUrl, SPFileSystemObjectType.Folder, "2026");
                folder.Update();
                Action<string, int, int, int> add = (title, employee, fromDays, toDays) =>
                {
                    var item = list.Items.Add(folder.Folder.ServerRelativeUrl, SPFileSystemObjectType.File, title);
                    item["Title"] = title;
                    item["Employee"] = new SPFieldLookupValue(employee, "Сотрудник " + employee);
                    item["EventDate"] = DateTime.Today.AddDays(fromDays);
                    item["EndDate"] = DateTime.Today.AddDays(toDays);
                    item.Update();
                };
                // Only one item is for employee 5 and covers today: the past one ended 20 days
                // ago, the future one starts in 3 days, and the other ongoing one belongs to
                // employee 6. The current one ends today, so an end date equal to today still
                // counts.
                add("прошлый", 5, -30, -20);
                add("другой", 6, -2, 3);
                add("текущий", 5, -2, 0);
                add("будущий", 5, 3, 10);

                var leave = new LeavesModule().EmployeeLeavesRepository.GetLeavedEmployee(web, 5);

                Assert.Equal("текущий", leave.Title);
                Assert.Equal(5, leave.Employee.LookupId);
                // An employee with no absence gets null.
                Assert.Null(new LeavesModule().EmployeeLeavesRepository.GetLeavedEmployee(web, 7));
            }
        }
    }
}
