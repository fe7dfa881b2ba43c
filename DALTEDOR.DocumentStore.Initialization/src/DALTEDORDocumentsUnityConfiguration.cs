/*
 * Obtains the named Unity container and registers the documents data model in it on the first
 * call. A static flag stops repeated calls from registering it again while the application domain
 * lives.
 */
using Microsoft.Office.Server.Diagnostics;
using Microsoft.Practices.Unity;
using DALTEDOR.DocumentStore.SharePointDataModel;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.SharePointDataModel;


namespace DALTEDOR.DocumentStore.Initialization
{
    public class DALTEDORDocumentsUnityConfiguration
    {
        /// <summary>
        /// Set only after registration succeeds, so if InitializeSolution throws, the next call
        /// retries.
        /// </summary>
        private static bool configured = false;

        public const string UnityContainerName = "DALTEDOR.UnityContainer";
        public const string DALTEDORDocumentsDataModelName = "DALTEDOR.Documents";

        public static void EnsureConfigured()
        {
            if (!configured)
            {
                PortalLog.LogString("DALTEDOR.Documents.Initialization.EnsureConfigured()");

                var containerRegistration = new UnityContainerRegistration();
                var container = containerRegistration.EnsureUnityContainer(UnityContainerName);

                InitializeSolution(container);

                configured = true;
            }
        }

        private static void InitializeSolution(IUnityContainer container)
        {
            // Registered under a name, so consumers must resolve DataModel with that name and
            // receive this single built instance.
            container.RegisterInstance<DataModel>(DALTEDORDocumentsDataModelName, new DataModelConfigurator().GetDataModel());
        }
    }
}
