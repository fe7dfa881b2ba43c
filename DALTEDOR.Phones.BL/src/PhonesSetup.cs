/*
 * Installs the "Phones" and "Leaves" configurations of an injected data model into a SharePoint
 * web, using a configuration service that Unity injects.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.Phones.BL
{
    public class PhonesSetup
    {
        /// <summary>
        /// Unity resolves this from the named registration, not the default one.
        /// </summary>
        [Dependency("DALTEDOR.Phones")]
        public DataModel DataModel { get; set; }
        [Dependency()]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        public void Install(SPWeb web)
        {
            DataModelConfigurationService.Install(DataModel, "Phones", web);
            DataModelConfigurationService.Install(DataModel, "Leaves", web);
        }
    }
}
