/*
 * Creates a repository for a report templates library on each read of ReportPatternsRepository. It
 * wires a two-entry mapper and the library name into a fresh typed accessor.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class SPReportingModule
    {
        public SPReportingReportPatternsRepository ReportPatternsRepository
        {
            get
            {
                var repository = new SPReportingReportPatternsRepository();
                var itemAccessor = new ListItemAccessor<SPReportingReportPatternsEntity>();
                // FileLeafRef, SharePoint's file-name field, is paired with Name, the only mapping
                // in these modules whose two names differ.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>()
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("FileLeafRef", "Name", false),
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "Шаблоны отчетов";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }
    }
}
