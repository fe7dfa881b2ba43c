/*
 * Builds a DataModel named "DaltedorTaskExecution" by passing a single new instance to two
 * configurators in turn and returning it.
 */
using DALTEDOR.SharePointDataModel;

namespace Daltedor.TaskExecution.SharePointDataModel
{
    public class DataModelConfigurator
    {
        /// <summary>
        /// Shared module name, under which DefinitionsConfigurator registers every list.
        /// </summary>
        public static readonly string ModuleName = "TasksExecution";
        
        private DefinitionsConfigurator definitionsConfigurator = new DefinitionsConfigurator();
        private UpgradeElementsConfigurator upgradeElementsConfigurator = new UpgradeElementsConfigurator();

        public DataModel GetDataModel()
        {
            DataModel dataModel = new DataModel("DaltedorTaskExecution");

            // Definitions are applied first, then upgrade elements, both on the same instance.
            definitionsConfigurator.Configure(dataModel);
            upgradeElementsConfigurator.Configure(dataModel);

            return dataModel;
        }
    }
}
