using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;
using DALTEDOR.DocumentStore.Initialization;

namespace DALTEDOR.DocumentStore.Features.DALTEDOR.Documents.DocumentStore
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("a2f47f75-e489-40a3-befc-c79c6143c00b")]
    [UnityContainer("DALTEDOR.UnityContainer")]
    public class DALTEDORDocumentsEventReceiver : DALTEDORDocumentsFeatureReceiver
    {
        /// <summary>
        /// Модель данных
        /// </summary>
        [Dependency("DALTEDOR.Documents")]
        public DataModel DataModel { get; set; }

        /// <summary>
        /// Сервис конфигурирвоания модели данных
        /// </summary>
        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        /// <summary>
        /// Handles the Feature Activated event. Performs provisioning operations
        /// </summary>
        /// <param name="properties"></param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;


            DataModelConfigurationService.Install(DataModel, "DocumentStore", web);
        }
    }
}
