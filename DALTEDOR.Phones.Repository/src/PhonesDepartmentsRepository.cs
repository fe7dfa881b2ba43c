/*
 * Defines the company-structure department entity and a repository that queries departments by
 * their parent lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Phones.SharePointDataModel;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Caml;

namespace DALTEDOR.Phones.Repository
{
    // Структура компании
    public class PhonesDepartmentsEntity : BaseEntity
    {
        public string Title { get; set; }
        public SPFieldLookupValue ParentDepartment { get; set; }
        public SPFieldLookupValue Manager { get; set; }
        public SPFieldLookupValue ManagerName { get; set; }
        public int? Amount { get; set; }
        public bool? IsOnDepartmentPage { get; set; }
    }

    public class PhonesDepartmentsRepository : BaseEntityRepository<PhonesDepartmentsEntity>
    {
        /// <summary>
        /// Root departments are the items whose ParentDepartment lookup is empty.
        /// </summary>
        public List<PhonesDepartmentsEntity> GetRootDepartmentList(SPWeb web)
        {
            var query = new Query();
            query.Where = new Filter(FilterType.IsNull, "ParentDepartment");
            return GetList(web, query);
        }

        /// <summary>
        /// Returns only direct children, so walking the whole tree means calling this again for
        /// each child. A null department throws NullReferenceException.
        /// </summary>
        public List<PhonesDepartmentsEntity> GetDepartmentChildren(SPWeb web, PhonesDepartmentsEntity department)
        {
            var query = new Query();
            query.Where = new Filter(FilterType.Eq, "ParentDepartment", department.ID, FilterValueType.Lookup);
            return GetList(web, query);
        }

        /// <summary>
        /// Shared query helper for both department methods. It turns the accessor's result into a
        /// List, so callers get an empty list when nothing matches.
        /// </summary>
        protected List<PhonesDepartmentsEntity> GetList(SPWeb web, Query query)
        {
            return ListItemAccessor.GetEntities(query, web, 0).ToList();
        }
    }
}
