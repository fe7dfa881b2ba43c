/*
 * Defines the phone-book entity and a repository that finds one entry by full name, by user ID, or
 * for the user running the query. Each lookup returns the first matching item, or null when none
 * matches.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Phones.SharePointDataModel;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Caml;

namespace DALTEDOR.Phones.Repository
{
    // Телефоны компании
    public class PhonesPhonesEntity : BaseEntity
    {
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public string WorkPhone { get; set; }
        public string Email { get; set; }
        public string Company { get; set; }
        public string JobTitle { get; set; }
        public string Office { get; set; }
        public string HomePhone { get; set; }
        public string FIO { get; set; }
        public string WorkCountry { get; set; }
        public string WorkCity { get; set; }
        public string WorkAddress { get; set; }
        public string CellPhone { get; set; }
        public string WorkFax { get; set; }
        public string WorkZip { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// Loaded from the UserLookup field, which lookups by user ID and the current-user query
        /// filter on.
        /// </summary>
        public SPFieldUserValue UserLookup { get; set; }
        public SPFieldLookupValue DepartmentLookup { get; set; }
        public SPFieldUrlValue Photo { get; set; }
        public DateTime? Birthday { get; set; }
        public int? Grade { get; set; }               
        public int? BdDay { get; set; }
        /// <summary>
        /// Loaded from the BdMonth field into the BirthdayType enum.
        /// </summary>
        public BirthdayType? BdMonth { get; set; }
        public bool? IsUserOnPlan { get; set; }
        public double? LeftOffset { get; set; }
        public double? TopOffset { get; set; }
        public SPFieldLookupValue PlanImageLookup { get; set; }
    }

    public class PhonesPhonesRepository : BaseEntityRepository<PhonesPhonesEntity>
    {
        /// <summary>
        /// Exact text match on FullName. If several entries share a name, only the first one
        /// returned is used.
        /// </summary>
        public PhonesPhonesEntity GetEntityByFullName(SPWeb web, string fullname)
        {
            var query = new Query();
            query.Where = new Filter(FilterType.Eq, "FullName", fullname, FilterValueType.Text);
            return ListItemAccessor.GetEntities(query, web, 0).FirstOrDefault();
        }

        /// <summary>
        /// Compares the UserLookup field's lookup ID, not its display text, with the given user ID.
        /// </summary>
        public PhonesPhonesEntity GetEntityByUser(SPWeb web, int userID)
        {
            var query = new Query();
            query.Where = new Filter(FilterType.Eq, "UserLookup", userID, FilterValueType.Lookup);
            return ListItemAccessor.GetEntities(query, web, 0).FirstOrDefault();
        }

        /// <summary>
        /// Convenience overload that passes the user's ID, so a null user throws
        /// NullReferenceException.
        /// </summary>
        public PhonesPhonesEntity GetEntityByUser(SPWeb web, SPUser user)
        {
            return GetEntityByUser(web, user.ID);
        }

        /// <summary>
        /// Вывести запись таблицы телефонов о текущем пользователе
        /// </summary>       

        public PhonesPhonesEntity GetCurrentUserPhoneEntity(SPWeb web)
        {
            // Uses raw CAML instead of a Filter because <UserID /> is resolved by SharePoint to
            // the ID of the user running the query. LookupId='TRUE' makes the comparison use the
            // lookup ID. RowLimit 1 returns at most one item.
            var query = new SPQuery();
            query.Query = @"<Where>
                                <Eq>
                                    <FieldRef Name='UserLookup' LookupId='TRUE'/>
                                    <Value Type='Integer'><UserID /></Value>
                                </Eq>
                            </Where>";
            query.RowLimit = 1;
            return ListItemAccessor.GetEntities(query, web).FirstOrDefault();
        }
    }
}
