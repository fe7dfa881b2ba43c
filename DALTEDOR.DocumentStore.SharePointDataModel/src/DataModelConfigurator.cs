/*
 * Builds the complete data model named "DaltedorDocument" by creating one instance and letting
 * four configurators, one after another, add their modules, lists and upgrade steps to it.
 */
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.DocumentStore.SharePointDataModel
{
    public class DataModelConfigurator
    {
        public DataModel GetDataModel()
        {
            var dataModel = new DataModel("DaltedorDocument");

            new DocumentStoreDataModelConfigurator().Configure(dataModel);
            new InternalDocumentsDataModelConfigurator().Configure(dataModel);
            new DocStoreSitesDataModelConfigurator().Configure(dataModel);
            new ArchiveDataModelConfigurator().Configure(dataModel);

            return dataModel;
        }
    }
}
