/*
 * Finds the report template document for a list by its file name, and falls back to the shared
 * default template when no list-specific one exists.
 */
using System.Linq;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Repository;
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.Caml;


namespace DALTEDOR.Typical.Repository
{
    /// <summary>
    /// Репозиторий для работы со списком [Шаблоны отчетов]
    /// </summary>
    public class SPReportingReportPatternsRepository : BaseEntityRepository<SPReportingReportPatternsEntity>
    {
        const string defaultPatternExtention = ".xls";
        const string defaultPattern = "Default.xls";

        /// <summary>
        /// Выбирает элементы списка по имени для сущности [шаблоны отчетов]
        /// </summary>
        /// <param name="web">Веб к которому список привязан</param>
        /// <param name="listInternalName">Имя искомого листа</param>
        public SPReportingReportPatternsEntity GetPatternByListName(SPWeb web, string listInternalName)
        {
            // Code Contracts preconditions: both arguments must be non-null.
            Contract.Requires(web != null);
            Contract.Requires(listInternalName != null);

            Query camlQry = new Query();
            // Template names are the list's internal name plus .xls, so listInternalName "Orders"
            // looks for "Orders.xls".
            camlQry.Where = new Filter(FilterType.Eq, "FileLeafRef", listInternalName + defaultPatternExtention, FilterValueType.Text);

            // Only the first match is used, so duplicate names resolve to whichever one the query
            // yields first.
            var result = ListItemAccessor.GetEntities(camlQry, web, 0).FirstOrDefault();

            // When GetDefaultPattern also finds nothing, it returns null and so does this method;
            // callers must expect null.
            if (result == null) 
            {
                result = GetDefaultPattern(web);
            }

            return result;
        }


        /// <summary>
        /// Дефолтный шаблон
        /// </summary>
        protected SPReportingReportPatternsEntity GetDefaultPattern(SPWeb web)
        {
            Contract.Requires(web != null);
            Query camlQry = new Query();
            camlQry.Where = new Filter(FilterType.Eq, "FileLeafRef", defaultPattern, FilterValueType.Text);
            var result = ListItemAccessor.GetEntities(camlQry, web, 0).FirstOrDefault();
            return result;
        }

    }
}
