/*
 * Creates, once per process, a named Unity container and registers in it everything the agreement
 * solution resolves: the data model, the notification policy, the email notifier settings, the
 * template engine and the logger. EnsureConfigured is the only public entry point, and it calls
 * InitializeSolution only while the static flag is unset.
 */
using Microsoft.Office.Server.Diagnostics;
using Microsoft.Practices.Unity;
using DALTEDOR.Logging;
using DALTEDOR.Notification;
using DALTEDOR.Notification.RazorAdapter;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.Agreement.Initialization
{
    public class AgreementUnityConfiguration
    {
        public const string UnityContainerName = "DALTEDOR.Agreement.UnityContainer";

        public static void EnsureConfigured()
        {
            // The flag is set only after InitializeSolution returns, so if a registration throws,
            // the next call tries again.
            if (!configured)
            {
                PortalLog.LogString("DALTEDOR.AgreementInitializationHttpModule.Init()");
                var unityContainerRegistration = new UnityContainerRegistration();
                var unityContainer = unityContainerRegistration.EnsureUnityContainer(UnityContainerName);

                InitializeSolution(unityContainer);

                configured = true;
            }
        }

        private static bool configured = false;

        public const string AgreementDataModelName = "DALTEDOR.Agreement";

        public const string AgreementNotificationPolicyName = "DALTEDOR.Agreement.NotificationPolicy";

        private static void InitializeSolution(IUnityContainer container)
        {
            // Named registrations are resolved by the same name strings, so a renamed constant
            // changes the key that consumers look up.
            container.RegisterInstance(AgreementDataModelName, new SharePointDataModel.AgreementDataModelConfigurator().GetDataModel());
            container.RegisterInstance(AgreementNotificationPolicyName, new PolicyConfigurator().GetNotificationPolicy());
            container.RegisterInstance("EmailNotifier.From", "noreply@mail.example");
            // The flag is registered as the string "True" rather than as a bool, so it is resolved
            // as a string instance.
            container.RegisterInstance("EmailNotifier.IgnoreEmptyEmail", bool.TrueString);
            container.RegisterInstance("EmailNotifier.NotificationTemplatesLibraryInternalName", "AgreementTemplateLibrary");
            // The engine is registered by interface with no name, which makes it the default
            // ITemplateEngine.
            container.RegisterInstance<ITemplateEngine>(new Notification.RazorAdapter.RazorEngine());

            var logger = new Logger { ApplicationName = AgreementDataModelName };
            container.RegisterInstance<ILog>(logger);
        }
    }
}
