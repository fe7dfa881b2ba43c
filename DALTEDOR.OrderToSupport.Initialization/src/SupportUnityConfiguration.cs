/*
 * Builds the named Unity container shared by the receivers and fills it with the data model,
 * security and notification policies, email notifier settings, Razor template engine and logger.
 * EnsureConfigured gets or creates the container by name, then calls InitializeSolution, and later
 * calls skip all work once the static flag is set.
 */
using DALTEDOR.Logging;
using DALTEDOR.Notification;
using DALTEDOR.Notification.RazorAdapter;
using DALTEDOR.OrderToSupport.SharePointDataModel;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;

namespace DALTEDOR.OrderToSupport.Initialization
{
	public static class SupportUnityConfiguration
	{
        public const string UnityContainerName = "DALTEDOR.OrderToSupport.UnityContainer";
        public const string OrderToSupportDataModelName = "DALTEDOR.OrderToSupport";
        public const string OrderToSupportSecurityPolicylName = "DALTEDOR.OrderToSupport.SecurityPolicy";
        public const string OrderToSupportLogName = "DALTEDOR.OrderToSupport.ILog";
        public const string OrderToSupportNotificationPolicylName = "DALTEDOR.OrderToSupport.NotificationPolicy";

        /// <summary>
        /// Set only after InitializeSolution returns, so an exception during registration leaves it
        /// false and the next call registers everything again.
        /// </summary>
        private static bool configured = false;

        public static void EnsureConfigured()
        {
            if (!configured)
            {
                UnityContainerRegistration registration = new UnityContainerRegistration();
                IUnityContainer unityContainer = registration.EnsureUnityContainer(UnityContainerName);
                InitializeSolution(unityContainer);
                configured = true;
            }
        }

        private static void InitializeSolution(IUnityContainer container)
        {
            // Named registrations let consumers resolve each object by the constants above; the
            // data model is registered under the base DataModel type.
            container.RegisterInstance<DALTEDOR.SharePointDataModel.DataModel>(OrderToSupportDataModelName, new SupportDataModelConfigurator().GetDataModel());
            container.RegisterInstance(OrderToSupportSecurityPolicylName, new PoliciesConfigurator().GetSecurityPolicy());
			container.RegisterInstance(OrderToSupportNotificationPolicylName, new PoliciesConfigurator().GetNotificationPolicy());
            // Email notifier settings are keyed as type name dot member name, for example
            // "EmailNotifier.From", and held as strings, so the flag below is stored as "False".
            container.RegisterInstance($"{nameof(EmailNotifier)}.{nameof(EmailNotifier.From)}", string.Empty);
            container.RegisterInstance($"{nameof(EmailNotifier)}.{nameof(EmailNotifier.NotificationTemplatesLibraryInternalName)}", "SupportTemplateLibrary");
            container.RegisterInstance($"{nameof(EmailNotifier)}.{nameof(EmailNotifier.IgnoreEmptyEmail)}", bool.FalseString);

            container.RegisterInstance<NotificationTextGenerator>($"{nameof(EmailNotifier)}.{nameof(EmailNotifier.NotificationTextGenerator)}", new NotificationTextGenerator());
            // Registered without a name, so it becomes this container's default ITemplateEngine.
            container.RegisterInstance<DALTEDOR.Notification.ITemplateEngine>(new Notification.RazorAdapter.RazorEngine());

            // The logger's application name reuses the data model name constant.
            Logger logger = new Logger { ApplicationName = OrderToSupportDataModelName };
            container.RegisterInstance<ILog>(logger);
        }
	}
}
