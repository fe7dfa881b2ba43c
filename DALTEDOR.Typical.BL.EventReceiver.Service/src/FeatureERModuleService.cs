/*
 * Installs one named module of a SharePoint data model into the web that a feature belongs to,
 * using a newly built configurator and configuration service.
 */
using System.Security.Permissions;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.Typical.SharePointDataModel;

namespace DALTEDOR.Typical.BL.EventReceiver.Service
{
    public class FeatureERModuleService
    {
        public void Activate(SPFeatureReceiverProperties properties, string moduleName)
        {
            // The as-cast yields null when the feature's parent is not an SPWeb, and that null is
            // still passed to Install.
            SPWeb web = properties.Feature.Parent as SPWeb;
            DataModel dataModel = DataModelConfiguratorInst.GetDataModel();

            DataModelConfigurationServiceInst.Install(dataModel, moduleName, web);
        }
    
        public void Deactivate(SPFeatureReceiverProperties properties, string moduleName)
        {
         
        }

        /// <summary>
        /// Each read of either property builds a new instance, so no state carries over between
        /// calls.
        /// </summary>
        public DataModelConfigurator DataModelConfiguratorInst { get { return new DataModelConfigurator(); } }
        public DataModelConfigurationService DataModelConfigurationServiceInst { get { return new DataModelConfigurationService(); } }
    }
}
