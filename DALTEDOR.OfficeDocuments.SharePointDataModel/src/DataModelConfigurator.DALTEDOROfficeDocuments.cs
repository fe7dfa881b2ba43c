/*
 * Builds the data model named DALTEDOROfficeDocuments by passing one instance first to the office
 * documents configurator and then to the task page configurator, each adding its own module.
 */
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePointDataModel.UpgradeElements;
using JSServices = DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.OfficeDocuments.SharePointDataModel
{
    public class DataModelConfigurator
    {
        public DataModel GetDataModel()
        {
            DataModel dataModel = new DataModel("DALTEDOROfficeDocuments");

            new OfficeDocumentsDataModelConfigurator().Configure(dataModel);
            new TaskPageDataModelConfigurator().Configure(dataModel);

            return dataModel;
        }
    }
}
