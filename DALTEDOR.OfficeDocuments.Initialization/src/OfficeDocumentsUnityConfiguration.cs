/*
 * Builds and fills a named Unity container for the OfficeDocuments solution, guarding the work
 * with double-checked locking. EnsureConfigured obtains the container through
 * UnityContainerRegistration, then InitializeSolution registers a named DataModel instance and an
 * unnamed ILog logger. The static flag is set only after registration finishes, so a call that
 * throws leaves it false and a later call runs the setup again.
 */
using Microsoft.Office.Server.Diagnostics;
using Microsoft.Practices.Unity;
using DALTEDOR.Logging;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.OfficeDocuments.SharePointDataModel;

namespace DALTEDOR.OfficeDocuments.Initialization
{
    public class OfficeDocumentsUnityConfiguration
    {
        public const string UnityContainerName = "DALTEDOR.OfficeDocuments.UnityContainer";
        public const string OfficeDocumentsDataModelName = "DALTEDOR.OfficeDocuments";

        /// <summary>
        /// Volatile so the unlocked first check sees a true written by another thread only after
        /// that thread's registrations are done.
        /// </summary>
        private static volatile bool configured = false;
        private static readonly object configLock = new object();

        public static void EnsureConfigured()
        {
            // lock so that only one caller configures the container
            if (!configured)
            {
                lock (configLock)
                {
                    if (!configured)
                    {
                        PortalLog.LogString("DALTEDOR.OfficeDocumentsInitializationHttpModule.Init()");
                        var reg = new UnityContainerRegistration();
                        var container = reg.EnsureUnityContainer(UnityContainerName);
                        InitializeSolution(container);
                        configured = true;
                    }
                }
            }
        }

        private static void InitializeSolution(IUnityContainer container)
        {
            // register SharePoint data model (singleton is saved in the container)
            container.RegisterInstance<DataModel>(OfficeDocumentsDataModelName, new DataModelConfigurator().GetDataModel());

            // register logging
            var logger = new Logger()
            {
                ApplicationName = OfficeDocumentsDataModelName
            };
            // Registered without a name, so this logger is what the container returns for a plain
            // ILog resolution.
            container.RegisterInstance<ILog>(logger);
        }
    }
}
