/*
 * Builds, once per process, the named Unity container that the task execution receivers depend on.
 * It fills the container with the data model, a logger, the notification policy and service, the
 * e-mail settings and the template engine. EnsureConfigured is the only entry point; it fetches or
 * creates the container by name and hands it to InitializeSolution.
 */
namespace Daltedor.TaskExecution.Initialization
{
    using Microsoft.Office.Server.Diagnostics;
    using Microsoft.Practices.Unity;
    using DALTEDOR.Logging;
    using DALTEDOR.Notification;
    using DALTEDOR.SharePoint.Unity;
    using DALTEDOR.SharePointDataModel;
    using Daltedor.TaskExecution.BL;
    using Daltedor.TaskExecution.Core;
    using Daltedor.TaskExecution.SharePointDataModel;
    using DALTEDOR.Notification.RazorAdapter;

    public class DaltedorTaskExecutionUnityConfiguration
    {
        /// <summary>
        /// Static, so every caller in the process shares it; it turns true only after all
        /// registrations finish.
        /// </summary>
        static bool configured = false;
        public static void EnsureConfigured()
        {
            if (!configured)
            {
                PortalLog.LogString("DaltedorTaskExecution.Initialization.EnsureConfigured()");

                UnityContainerRegistration unityContainer = new UnityContainerRegistration();
                IUnityContainer container = unityContainer.EnsureUnityContainer("DaltedorTaskExecution.UnityContainer");
                InitializeSolution(container);

                // Set last, so if InitializeSolution throws, the flag stays false and the next
                // call tries again.
                configured = true;
            }
        }

        static void InitializeSolution(IUnityContainer container)
        {
            container.RegisterInstance(new DataModelConfigurator().GetDataModel());
            ILog logger = new Logger { ApplicationName = "Daltedor.TasksExecution" };
            container.RegisterInstance(logger);
            container.RegisterInstance(new NotificationPolicyConfigurator().GetNotificationPolicy());
            // No injection members are given, so Unity builds the service through its constructor
            // from what is registered here.
            container.RegisterType<NotificationService>(new InjectionMember[] { });

            //configuring email notifications
            container.RegisterInstance("EmailNotifier.From", "noreply@notifications.example");
            ListDefinition templatesLib = Lists.TaskNotificationTemplates;
            container.RegisterInstance("EmailNotifier.NotificationTemplatesLibraryInternalName", templatesLib.InternalName);
            container.RegisterInstance<ITemplateEngine>(new RazorEngine());
        }
    }
}
