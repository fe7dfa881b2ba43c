/*
 * Installs this module's data model into a web through the configuration service. Both properties
 * are filled by Unity injection, so Install must only be called on a container-built instance.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.XMLLoading.BL
{
  public class XMLLoadingSetup
    {
        /// <summary>
        /// Resolved from the container by the named registration "DALTEDOR.XMLLoading".
        /// </summary>
        [Dependency("DALTEDOR.XMLLoading")]
        public DataModel DataModel { get; set; }

        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }


        public void Install(SPWeb web)
        {
            this.DataModelConfigurationService.Install(this.DataModel, "XMLLoading", web);
        }
    }
}
