/*
 * Builds the repositories for the phone book, company structure and office plans lists. Each
 * property creates a new repository and attaches an accessor. The accessor holds the list's
 * display name and a mapper that copies SharePoint field values into properties of the matching
 * entity. The factory reads these properties to route a list to its repository by title, so each
 * ListName here must equal the title of the list in the site.
 */
using Microsoft.SharePoint;
using DALTEDOR.Phones.SharePointDataModel;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using System.Collections.Generic;

namespace DALTEDOR.Phones.Repository
{
    public class PhonesModule
    {        
        /// <summary>
        /// Builds a new repository on every read. Callers that use it more than once should keep
        /// the returned instance.
        /// </summary>
        public PhonesPhonesRepository PhonesRepository
        {
            get
            {
                var repository = new PhonesPhonesRepository();
                repository.ListItemAccessor = new ListItemAccessor<PhonesPhonesEntity>()
                {
                    ListItemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>()
                    {
                        new FieldToEntityPropertyMapping("ID", "ID", true),
                        new FieldToEntityPropertyMapping("Title", "Title"),
                        new FieldToEntityPropertyMapping("FirstName", "FirstName"),
                        new FieldToEntityPropertyMapping("FullName", "FullName"),
                        new FieldToEntityPropertyMapping("WorkPhone", "WorkPhone"),
                        new FieldToEntityPropertyMapping("Email", "Email"),
                        new FieldToEntityPropertyMapping("Company", "Company"),
                        new FieldToEntityPropertyMapping("JobTitle", "JobTitle"),
                        new FieldToEntityPropertyMapping("Office", "Office"),
                        new FieldToEntityPropertyMapping("HomePhone", "HomePhone"),
                        new FieldToEntityPropertyMapping("FIO", "FIO"),
                        new FieldToEntityPropertyMapping("WorkCountry", "WorkCountry"),
                        new FieldToEntityPropertyMapping("WorkCity", "WorkCity"),
                        new FieldToEntityPropertyMapping("WorkAddress", "WorkAddress"),
                        new FieldToEntityPropertyMapping("CellPhone", "CellPhone"),
                        new FieldToEntityPropertyMapping("WorkFax", "WorkFax"),
                        new FieldToEntityPropertyMapping("WorkZip", "WorkZip"),
                        new FieldToEntityPropertyMapping("Comments", "Comments"),
                        new FieldToEntityPropertyMapping("UserLookup", "UserLookup"),
                        new FieldToEntityPropertyMapping("DepartmentLookup", "DepartmentLookup"),
                        new FieldToEntityPropertyMapping("_Photo", "Photo"),
                        new FieldToEntityPropertyMapping("Birthday", "Birthday"),
                        new FieldToEntityPropertyMapping("Grade", "Grade"),
                        new FieldToEntityPropertyMapping("BdDay", "BdDay"),
                        new FieldToEntityPropertyMapping("BdMonth", "BdMonth"),
                        new FieldToEntityPropertyMapping("IsUserOnPlan", "IsUserOnPlan"),
                        new FieldToEntityPropertyMapping("LeftOffset", "LeftOffset"),
                        new FieldToEntityPropertyMapping("TopOffset", "TopOffset"),
                        new FieldToEntityPropertyMapping("PlanImageLookup", "PlanImageLookup")
                    }.ToArray()),
                    ListName = "Адресная книга"
                };
                return repository;
            }
        }

        /// <summary>
        /// Builds a new department repository, with its accessor, on every read.
        /// </summary>
        public PhonesDepartmentsRepository DepartmentsRepository
        {
            get
            {
                var repository = new PhonesDepartmentsRepository();
                repository.ListItemAccessor = new ListItemAccessor<PhonesDepartmentsEntity>()
                {
                    ListItemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>()
                    {
                        new FieldToEntityPropertyMapping("ID", "ID", true),
                        new FieldToEntityPropertyMapping("Title", "Title"),
                        new FieldToEntityPropertyMapping("ParentDepartment", "ParentDepartment"),
                        new FieldToEntityPropertyMapping("Manager", "Manager"),
                        new FieldToEntityPropertyMapping("ManagerName", "ManagerName", true),
                        new FieldToEntityPropertyMapping("Amount", "Amount"),
                        new FieldToEntityPropertyMapping("IsOnDepartmentPage", "IsOnDepartmentPage"),
                    }.ToArray()),
                    ListName = "Структура компании"
                };
                return repository;
            }
        }

        /// <summary>
        /// Builds a new office-plans repository, with its accessor, on every read.
        /// </summary>
        public PhonesOfficePlansRepository OfficePlansRepository
        {
            get
            {
                var repository = new PhonesOfficePlansRepository();
                repository.ListItemAccessor = new ListItemAccessor<PhonesOfficePlansEntity>()
                {                    
                    ListItemFieldMapper = new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>()
                    {
                        new FieldToEntityPropertyMapping("ID", "ID", true),
                        new FieldToEntityPropertyMapping("Title", "Title"),
                        new FieldToEntityPropertyMapping("FileRef", "FileRef")                
                    }.ToArray()),
                    ListName = "Планы офиса"
                };
                return repository;
            }
        } 
    }
}
