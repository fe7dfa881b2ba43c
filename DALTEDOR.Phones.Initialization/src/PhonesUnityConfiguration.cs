/*
 * Configures the phones Unity container once per AppDomain: the first EnsureConfigured call gets
 * the named container, registers the data model by name and a logger as the default ILog, and
 * later calls do nothing.
 */
using Microsoft.Office.Server.Diagnostics;
using DALTEDOR.Logging;
using DALTEDOR.Phones.SharePointDataModel;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.SharePointDataModel;
using Microsoft.Practices.Unity;

namespace DALTEDOR.Phones.Initialization
{
    public class PhonesUnityConfiguration
    {
        public const string UnityContainerName = "DALTEDOR.Phones.UnityContainer";
        public const string PhonesDataModelName = "DALTEDOR.Phones";
        private static bool configured = false;
        private static readonly object configuredLock = new object();

        public static void EnsureConfigured()
        {
            // The lock makes concurrent first callers wait until registration finishes, so none of
            // them sees a half-configured container.
            lock (configuredLock)
            {
                if (!configured)
                {
                    PortalLog.LogString("DALTEDOR.PhonesInitializationHttpModule.Init()");
                    UnityContainerRegistration unityContainerRegistration =
                        new UnityContainerRegistration();
                    IUnityContainer unityContainer = unityContainerRegistration.EnsureUnityContainer(UnityContainerName);
                    InitializeSolution(unityContainer);
                    // The flag is set only after initialization succeeds, so if anything above
                    // throws it stays false and the next call retries.
                    configured = true;
                }
            }
        }

        private static void InitializeSolution(IUnityContainer container)
        {
            container.RegisterInstance<DataModel>(PhonesDataModelName, new DataModelConfigurator().GetDataModel());   

            var logger = new Logger
            {
                ApplicationName = PhonesDataModelName
            };

            container.RegisterInstance<ILog>(logger);
        }
    }
}
