/*
 * Installs the "Support" part of an injected SharePoint data model into a given web; Unity must
 * set both properties before Install runs.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.OrderToSupport.BL
{
    public class SupportSetup
    {
        /// <summary>
        /// Unity resolves this data model by the named registration "DALTEDOR.OrderToSupport", not
        /// by the default one.
        /// </summary>
        [Dependency("DALTEDOR.OrderToSupport")]
        public DataModel DataModel { get; set; }

        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        public void Install(SPWeb web)
        {
            DataModelConfigurationService.Install(DataModel, "Support", web);
        }
    }
}
