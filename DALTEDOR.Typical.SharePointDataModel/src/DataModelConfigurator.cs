/*
 * Builds the full data model of the solution. GetDataModel makes a new DataModel and passes that
 * one instance through every module configurator in a fixed sequence, so each adds its modules,
 * lists and upgrade steps to shared state before the finished model is returned. Each call yields
 * a fresh, independent model.
 */
using System.Diagnostics.Contracts;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.Typical.SharePointDataModel
{
    /// <summary>
    /// Настроить модель данных типового решения DALTEDORTypical
    /// </summary>
    public class DataModelConfigurator
    {

        /// <summary>
        /// Получить модель данных, по которой будет генерироваться SPFarmSolution и SPSchema файлы.
        /// </summary>
        public DataModel GetDataModel()
        {
            // The name given here identifies the whole model; every configurator below registers
            // its modules into this single instance.
            DataModel workspace = new DataModel("DALTEDORTypical");

            SPReportingDataModelConfiguratorInst.Configure(workspace);

            new MainPageDataModelConfigurator().Configure(workspace);

            new MainMenuDataModelConfigurator().Configure(workspace);

            new DocumentStoreConfigurator().Configure(workspace);

            new DepartmentMainPageDataModelConfigurator().Configure(workspace);

            new InternalDocumentsConfigurator().Configure(workspace);

            new ContragentListConfigurator().Configure(workspace);

            new LikesDataModelConfigurator().Configure(workspace);

            new ReservationsDataModelConfigurator().Configure(workspace);

            new RootDepartmentsPageDataModelConfigurator().Configure(workspace);

            new RootServicePageDataModelConfigurator().Configure(workspace);

            new WeatherDataModelConfigurator().Configure(workspace);

            return workspace;
        }


        #region Свойства - конфигураторы

        /// <summary>
        /// Returns a new configurator on every read, and it is not cached; it holds no state, so
        /// each read behaves the same.
        /// </summary>
        public SPReportingDataModelConfigurator SPReportingDataModelConfiguratorInst
        {
            get { return new SPReportingDataModelConfigurator(); }
        }

        #endregion // Свойства - конфигураторы

    }
}
