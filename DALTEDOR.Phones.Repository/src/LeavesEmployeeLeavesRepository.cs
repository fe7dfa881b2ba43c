/*
 * Defines the employee-leave entity and its repository. The repository can find a leave in
 * progress for one employee and can store a generated title. LeavesModule supplies the list
 * accessor these methods use.
 */
using DALTEDOR.Caml;
using DALTEDOR.Repository.Repository;
using System;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.Phones.Repository
{
    public class LeavesEmployeeLeavesEntity : BaseEntity
    {
        /// <summary>
        /// Builds a display title from the employee's lookup text, adding the category in brackets
        /// only when the category is not empty. For example, employee "Employee A" with category
        /// "Sick" gives "Employee A (Sick)", and with no category gives "Employee A". A null
        /// Employee throws.
        /// </summary>
        public string LeavesTitle
        {
            get
            {
                string strtCategory = string.IsNullOrEmpty(Category) ? "" : " (" + Category + ")";
                return string.Format("{0}{1}", Employee.LookupValue, strtCategory);
            }
        }

        public string Category { get; set; }
        public SPFieldLookupValue Employee { get; set; }
        public DateTime? EventDate { get; set; }
        public DateTime? EndDate { get; set; }
        public SPFieldLookupValue Alternate { get; set; }
        public string Title { get; set; }
    }

    public class LeavesEmployeeLeavesRepository : BaseEntityRepository<LeavesEmployeeLeavesEntity>
    {
        public LeavesEmployeeLeavesEntity GetLeavedEmployee(SPWeb web, int employeeID)
        {
            // Filters on the Employee lookup ID, on EventDate earlier than now and on EndDate at
            // or after now. DateTime.Now is local time and is read separately for each filter.
            var filter = new Filter(FilterType.Eq, "Employee", employeeID, FilterValueType.Lookup)
                   * new Filter(FilterType.Lt, "EventDate", DateTime.Now, FilterValueType.DateTime)
                   * new Filter(FilterType.Geq, "EndDate", DateTime.Now, FilterValueType.DateTime);
            // Returns null when no item matches the filter.
            return ListItemAccessor.GetEntities(filter, web, true, 1).FirstOrDefault();
        }

        /// <summary>
        /// Title is assigned before Update so the stored item gets the generated value. Any Title
        /// already on the entity is overwritten.
        /// </summary>
        public void SetTitle(SPWeb web, LeavesEmployeeLeavesEntity leaveEntity)
        {
            leaveEntity.Title = leaveEntity.LeavesTitle;
            Update(leaveEntity, web, false);
        }
    }
}
