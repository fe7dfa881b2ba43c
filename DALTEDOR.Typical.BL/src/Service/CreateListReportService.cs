/*
 * Builds a report for a list and writes it to the HTTP response. The list is resolved by id, and a
 * stored template is found by the list's internal name in the report-patterns repository. The list
 * and template file then go to ListReportService. Every property getter creates a new service or
 * factory on each access. The virtual members let a subclass swap the template lookup or the
 * repository factory.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.Core;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Typical.Repository;
using System.Web;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;

namespace DALTEDOR.Typical.BL.Service
{
    public class CreateListReportService
    {
        public virtual void Create(HttpContext context, SPWeb web, Guid listId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listId, "listId");

            SPList list = ListService.Get(web, listId);
            // Throws when no usable template exists, so Create fails before anything is written to
            // the response.
            SPFile templateFile = GetTemplateFile(web, list);
            
            ListReportServiceInst.CreateReportAndWriteToResponce(context, web, list, templateFile);

        }

        /// <summary>
        /// Возвращает файл шаблона для формирования отчета
        /// </summary>
        /// <param name="web">Веб</param>
        /// <param name="list">Список для формирования отчета</param>
        /// <returns>Файл шаблона для формирования отчета</returns>
        protected virtual SPFile GetTemplateFile(SPWeb web, SPList list)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            
            // внутреннее имя списка
            string listInternalName = ListService.GetInternalName(web, list);
            // репозиторий для шаблонов печати
            SPReportingReportPatternsRepository repository = RepositoryFactory.SPReportingModule.ReportPatternsRepository;
            // ищем шаблон печати для списка
            SPReportingReportPatternsEntity entity = repository.GetPatternByListName(web, listInternalName);
            
            SPFile templateFile = null;
            
            // 1. проверяем есть ли объект, так как его возможно не создан
            // 2. проверем наличие элемента библиотеки
            // 3. проверяем наличие файла
            if (entity != null && entity.ListItem != null && entity.ListItem.File != null)
            {
                templateFile = entity.ListItem.File;                
            }
            else
            {
                // Reached when no pattern is stored for this internal name, or it has no item or
                // no file. The exception goes out through Create.
                throw new ApplicationException("Не обнаружен универсальный шаблон для формирования отчета! ");
            }
            return templateFile;
        }

        /// <summary>
        /// Returns a new instance on each access; no state is kept between calls.
        /// </summary>
        public ListReportService ListReportServiceInst
        {
            get { return new ListReportService();}
        }
        
        public ListService ListService
        {
            get { return new ListService(); }
        }

        /// <summary>
        /// Virtual, so a subclass can supply another factory; the base version creates a new one
        /// each time.
        /// </summary>
        public virtual DALTEDORTypicalRepositoryFactory RepositoryFactory
        {
            get { return new DALTEDORTypicalRepositoryFactory();}
        }
    }
}
