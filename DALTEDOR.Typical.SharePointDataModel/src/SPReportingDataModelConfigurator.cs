/*
 * Sets up the report templates module in two parts, a list description and an upgrade step.
 * Configure first describes the ReportPatterns list with one column mapped to a property, then
 * calls ConfigureUpgrade, which adds a version 0 to 1 step that creates the list as a document
 * library shown on the quick launch bar. Both parts write the list's title and internal name as
 * separate literals, so they must be changed together.
 */
using DALTEDOR.SharePointDataModel;
using System.Diagnostics.Contracts;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel.UpgradeElements;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Класс настраивает слой данных для управления отчетами
    /// </summary>
    public class SPReportingDataModelConfigurator
    {
        /// <summary>
        /// Конфигурация слоя данных
        /// </summary>
        public void Configure(DALTEDOR.SharePointDataModel.DataModel dataModel)
        {
			Contract.Requires(dataModel != null);
	
            // FileLeafRef is SharePoint's built-in file name field of a document library; here it
            // is mapped to the property Name.
            dataModel.Module("SPReporting")
                .List(new ListDefinition
                {
                    Title = "Шаблоны отчетов",
                    InternalName = "ReportPatterns"
                })
                .Column(new ColumnDefinition
                {
                    DisplayName = "Имя",
                    InternalName = "FileLeafRef",
                    PropertyName = "Name"
                });
            ConfigureUpgrade(dataModel);
        }

        /// <summary>
        /// This method is protected and can be called on its own, so it repeats the non-null
        /// contract instead of relying on the check in Configure.
        /// </summary>
        protected void ConfigureUpgrade(DALTEDOR.SharePointDataModel.DataModel dataModel)
        {
            Contract.Requires(dataModel != null);

            dataModel.Module("SPReporting")
                .Upgrade(0, 1, "")
                .Do(new CreateList
                {
                    Title = "Шаблоны отчетов",
                    Description = "Шаблоны отчетов для выгрузки списков в Excel",
                    InternalName = "ReportPatterns",
                    IsOnQuickLaunch = true,
                    ListTemplateType = SPListTemplateType.DocumentLibrary
                });
        }
    }
}
