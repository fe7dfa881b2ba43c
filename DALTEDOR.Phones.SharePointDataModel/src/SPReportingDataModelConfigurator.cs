/*
 * Defines an SPReporting module in the data model holding a report-template library whose
 * FileLeafRef column maps to a Name property. Configure then calls ConfigureUpgrade, which
 * registers an upgrade step from 0 to 1 that creates that library as a document library.
 */
using System.Collections.Generic;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePoint.Interoperation;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using Microsoft.SharePoint;

namespace DALTEDOR.Phones.SharePointDataModel
{
    public class SPReportingDataModelConfigurator
    {
        public void Configure(DataModel dataModel)
        {
            var module = dataModel
                .Module("SPReporting");
            var list = module
                .List(new ListDefinition
                    {
                        Title = "Шаблоны отчетов",
                        InternalName = "ReportPatterns"
                    });
            list
                .Column(new ColumnDefinition
                { 
                    DisplayName = "Имя",
                    InternalName = "FileLeafRef",
                    PropertyName = "Name"
                });

            // The upgrade step repeats the title and internal name given above, so a change to one
            // must be made to the other.
            ConfigureUpgrade(dataModel);
        }

        protected void ConfigureUpgrade(DataModel dataModel)
        {
            dataModel
                .Module("SPReporting")
                .Upgrade(0, 1, "")
                .Do(new CreateList
                {
                    Title = "Шаблоны отчетов",
                    Description = "Шаблоны отчетов для выгрузки списков в Excel",
                    InternalName = "ReportPatterns",
                    IsOnQuickLaunch = false,
                    ListTemplateType = SPListTemplateType.DocumentLibrary
                });
        }
    }
}
