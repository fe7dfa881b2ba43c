/*
 * Installs the injected data model into a SharePoint web through the configuration service, under
 * the key "Agreement" or "AgreementContentType".
 */
using DALTEDOR.SharePointDataModel;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;

namespace DALTEDOR.Agreement.BL
{
    public class AgreementSetup
    {
        /// <summary>
        /// Resolved by Unity under the name "DALTEDOR.Agreement"; both properties stay null unless
        /// the container builds this instance.
        /// </summary>
        [Dependency("DALTEDOR.Agreement")]
        public DataModel DataModel { get; set; }

        [Dependency()]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        public void Install(SPWeb web)
        {
            DataModelConfigurationService.Install(DataModel, "Agreement", web);
        }

        public void InstallContentTypes(SPWeb web)
        {
            DataModelConfigurationService.Install(DataModel, "AgreementContentType", web);
        }
    }
}
