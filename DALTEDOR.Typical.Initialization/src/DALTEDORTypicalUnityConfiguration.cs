/*
 * Registers the solution's data model and security policy as named instances in a named Unity
 * container, once per process, for both receivers. EnsureConfigured looks up or creates the
 * container, then InitializeSolution builds the two objects and registers them under the name
 * constants that consumers resolve them by.
 */
namespace DALTEDOR.Typical.Initialization
{
    using System;
    using Microsoft.Practices.Unity;
    using Microsoft.Office.Server.Diagnostics;
    using DALTEDOR.Typical.SharePointDataModel;
    using DALTEDOR.Security;
    using DALTEDOR.SharePoint.Unity;

    public class DALTEDORTypicalUnityConfiguration
    {
        public const String UnityContainerName = "DALTEDOR.UnityContainer";
        public const String DALTEDORTypicalDataModelName = "DALTEDOR.Typical";
        public const String DALTEDORTypicalSecurityPolicylName = "DALTEDOR.Typical.SecurityPolicy";

        /// <summary>
        /// Static, so every caller in the AppDomain shares it; it stays false until registration
        /// has finished.
        /// </summary>
        private static bool configured = false;

        public static void EnsureConfigured()
        {
            if (!configured)
            {
                PortalLog.LogString("DALTEDOR.Typical.Initialization.EnsureConfigured()");

                UnityContainerRegistration unityContainerRegistration = new UnityContainerRegistration();
                IUnityContainer container = unityContainerRegistration.EnsureUnityContainer(UnityContainerName);

                InitializeSolution(container);

                // Set only after InitializeSolution returns, so if building or registering throws,
                // the next call runs the whole setup again.
                configured = true;
            }
        }

        private static void InitializeSolution(IUnityContainer container)
        {
            container.RegisterInstance(DALTEDORTypicalDataModelName, new DataModelConfigurator().GetDataModel());
            container.RegisterInstance(DALTEDORTypicalSecurityPolicylName, new SecurityPolicyConfiguration().GetSecurityPolicy());
        }

    }
}
