/*
 * Installs the office-documents data model into a SharePoint web by passing the Unity-injected
 * model and configuration service to that service's Install under the key "OfficeDocuments".
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.OfficeDocuments.BL
{
    /// <summary>
    /// Служба для работы с настройками модели данных офисных документов.
    /// </summary>
    public class OfficeDocumentsSetup
    {
        /// <summary>
        /// Unity fills this from the registration with this exact name, so it must match the name
        /// the model was registered under.
        /// </summary>
        [Dependency("DALTEDOR.OfficeDocuments")]
        public DataModel DataModel { get; set; }

        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        public void Install(SPWeb web)
        {
            DataModelConfigurationService.Install(DataModel, "OfficeDocuments", web);
        }
    }
}
