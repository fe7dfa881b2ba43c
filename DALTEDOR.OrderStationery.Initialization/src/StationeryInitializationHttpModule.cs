/*
 * Runs one-time Unity setup when ASP.NET initializes the HTTP module. Init calls
 * StationeryUnityConfiguration.EnsureConfigured under a double-checked lock. That method gets the
 * named container from UnityContainerRegistration and registers the data model, security policy,
 * template engine and logger in it. A failure is logged and leaves isStarted false, so a later
 * Init tries the setup again.
 */
using Microsoft.Office.Server.Diagnostics;
using Microsoft.Practices.Unity;
using DALTEDOR.Logging;
using DALTEDOR.Notification;
using DALTEDOR.Notification.RazorAdapter;
using DALTEDOR.OrderStationery.SharePointDataModel;
using DALTEDOR.Security;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.SharePointDataModel;
using System;
using System.Web;

namespace DALTEDOR.OrderStationery.Initialization
{
    public class StationeryInitializationHttpModule : IHttpModule
    {
        /// <summary>
        /// Static because ASP.NET can create several HttpApplication instances and calls Init on
        /// the module for each one. This flag lets only the first successful call do the work.
        /// </summary>
        private static bool isStarted = false;
        private static object moduleStart = new object();

        public void Dispose()
        {
        }

        public void Init(HttpApplication context)
        {
            if (!isStarted)
            {
                lock (moduleStart)
                {
                    // Checked again inside the lock, because another thread may have finished
                    // setup while this one was waiting.
                    if (!isStarted)
                    {
                        try
                        {
                            RunUnityConfiguration();
                            // Set only after configuration returns without throwing, so an
                            // exception skips this line and a later Init retries.
                            isStarted = true;
                        }
                        catch (Exception exc)
                        {
                            PortalLog.LogString
                            (
                                "Произошла ошибка при инициализации модуля '{0}'. {1}",
                                this.GetType(),
                                exc.ToString()
                            );
                        }
                    }
                }
            }
        }

        private void RunUnityConfiguration()
        {
            StationeryUnityConfiguration.EnsureConfigured();
        }
    }

    public static class StationeryUnityConfiguration
    {
        public const string UnityContainerName = "DALTEDOR.OrderStationery.UnityContainer";
        public const string OrderStationeryDataModelName = "DALTEDOR.OrderStationery";
        public const string OrderStationerySecurityPolicylName = "DALTEDOR.OrderStationery.SecurityPolicy";
        public const string OrderStationeryLoglName = "DALTEDOR.OrderStationery.ILog";
        public const string OrderStationeryNotificationPolicylName = "DALTEDOR.OrderStationery.NotificationPolicy";

        /// <summary>
        /// Set only after all registrations in InitializeSolution succeed. A throw leaves it false,
        /// so the next call registers again.
        /// </summary>
        private static bool configured = false;

        public static void EnsureConfigured()
        {
            if (!configured)
            {
                PortalLog.LogString("DALTEDOR.StationeryInitializationHttpModule.Init()");

                UnityContainerRegistration unityContainerRegistration = new UnityContainerRegistration();
                IUnityContainer container = unityContainerRegistration.EnsureUnityContainer(UnityContainerName);

                InitializeSolution(container);

                configured = true;
            }
        }

        private static void InitializeSolution(IUnityContainer container)
        {
            // The data model and security policy are named registrations, so code resolving them
            // must pass these same name constants. The template engine and logger are registered
            // without a name.
            container.RegisterInstance<DataModel>(OrderStationeryDataModelName, new StationeryDataModelConfigurator().GetDataModel());
            container.RegisterInstance<SecurityPolicy>(OrderStationerySecurityPolicylName, new PoliciesConfigurator().GetSecurityPolicy());
            container.RegisterInstance<ITemplateEngine>(new Notification.RazorAdapter.RazorEngine());
            // ApplicationName is set from the data model name constant; OrderStationeryLoglName is
            // not used in this registration.
            Logger log = new Logger { ApplicationName = OrderStationeryDataModelName };
            container.RegisterInstance<ILog>(log);
            
        }

    }
}
