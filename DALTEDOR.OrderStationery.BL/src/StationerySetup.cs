/*
 * Installs the stationery data model into a web. The Unity-injected configuration service is given
 * the data model registered as "DALTEDOR.OrderStationery" and the name "Stationery". Unity must
 * set both properties before Install is called.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.OrderStationery.SharePointDataModel;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.OrderStationery.BL
{
    public class StationerySetup
    {

        [Dependency("DALTEDOR.OrderStationery")]
        public DALTEDOR.SharePointDataModel.DataModel DataModel { get; set; }

        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }


        public void Install(SPWeb web)
        {
            DataModelConfigurationService.Install(DataModel, "Stationery", web);
        }

    }
}
