/*
 * Sets up a separate named Unity container for TaskPage, registering a DataModel under the
 * TaskPage name and a logger tagged with that name. EnsureConfigured checks a static flag, builds
 * the container through UnityContainerRegistration, fills it in InitializeSolution, and only then
 * sets the flag, so a failed setup is attempted again on the next call.
 */
using Microsoft.Office.Server.Diagnostics;
using Microsoft.Practices.Unity;
using DALTEDOR.Logging;
using DALTEDOR.OfficeDocuments.SharePointDataModel;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.OfficeDocuments.Initialization
{
    public class TaskPageUnityConfiguration
    {
        public const string UnityContainerName = "DALTEDOR.TaskPage.UnityContainer";
        public const string TaskPageDataModelName = "DALTEDOR.TaskPage";

        private static bool configured = false;

        public static void EnsureConfigured()
        {
            // no locks necessary, because atomic
            if (!configured)
            {
                PortalLog.LogString("DALTEDOR.ArchiveInitializationHttpModule.Init()");
                var reg = new UnityContainerRegistration();
                var container = reg.EnsureUnityContainer(UnityContainerName);
                InitializeSolution(container);
                configured = true;
            }
        }

        private static void InitializeSolution(IUnityContainer container)
        {
            // register SharePoint data model (singleton is saved in the container)
            container.RegisterInstance<DataModel>(TaskPageDataModelName, new DataModelConfigurator().GetDataModel());

            // register logging
            var logger = new Logger()
            {
                ApplicationName = TaskPageDataModelName
            };
            container.RegisterInstance<ILog>(logger);
        }
    }
}
