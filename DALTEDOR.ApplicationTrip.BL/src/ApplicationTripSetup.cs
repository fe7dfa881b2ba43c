/*
 * Installs the ApplicationTrip data model into a SharePoint web through an injected configuration
 * service.
 */
using Microsoft.Practices.Unity;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint;


namespace DALTEDOR.ApplicationTrip.BL
{
    public class ApplicationTripSetup
    {

        [Dependency("DALTEDOR.ApplicationTrip")]
        public DataModel DataModel { get; set; }

        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }


        /// <summary>
        /// Unity property injection must fill both properties before this call.
        /// </summary>
        public void Install(SPWeb web)
        {

            DataModelConfigurationService.Install(DataModel, "ApplicationTrip", web);

        }


    }
}
