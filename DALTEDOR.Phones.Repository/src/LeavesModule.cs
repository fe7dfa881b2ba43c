/*
 * Builds the repository for the employee-leaves list.
 */
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using System.Collections.Generic;

namespace DALTEDOR.Phones.Repository
{
    public class LeavesModule
    {
        /// <summary>
        /// Each read creates a new repository and accessor, so nothing is cached or shared between
        /// reads. In each mapping the first argument is the SharePoint field name and the second is
        /// the entity property name.
        /// </summary>
        public LeavesEmployeeLeavesRepository EmployeeLeavesRepository
        {
            get
            {
                var repository = new LeavesEmployeeLeavesRepository();
                repository.ListItemAccessor = new ListItemAccessor<LeavesEmployeeLeavesEntity>()
                {
                    ListItemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                    {
                        new FieldToEntityPropertyMapping("ID", "ID", true),
                        new FieldToEntityPropertyMapping("Category", "Category"),
                        new FieldToEntityPropertyMapping("Employee", "Employee"),
                        new FieldToEntityPropertyMapping("EventDate", "EventDate", true),
                        new FieldToEntityPropertyMapping("EndDate", "EndDate", true),
                        new FieldToEntityPropertyMapping("Alternate", "Alternate"),
                        new FieldToEntityPropertyMapping("Title", "Title")
                    }.ToArray()),
                    ListName = "Отсутствующие сотрудники"
                };
                return repository;
            }
        } 
    }
}
