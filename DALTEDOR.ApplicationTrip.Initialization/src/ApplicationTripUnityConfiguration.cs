/*
 * Sets up a named Unity container for the trip application and fills it with named and default
 * instances: the data model, the security and notification policies, email notifier parameters, a
 * Razor template engine and a logger. EnsureConfigured is the entry point; a static flag makes
 * later calls in the same AppDomain do nothing.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.ApplicationTrip.Repository;
using DALTEDOR.ApplicationTrip.SharePointDataModel;
using DALTEDOR.Logging;
using DALTEDOR.Notification;
using DALTEDOR.Security;
using DALTEDOR.Security.SecurityConditions;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.ApplicationTrip.Initialization
{
    /// <summary>
    /// Класс, хранящий конфигурацию Unity приложения "Командировки"
    /// </summary>
    public static class ApplicationTripUnityConfiguration
    {
        /// <summary>
        /// Name used by EnsureConfigured to ask UnityContainerRegistration for the container.
        /// </summary>
        public const string UnityContainerName = "DALTEDOR.ApplicationTrip.UnityContainer";

        /// <summary>
        /// Key for the data model and the logger's ApplicationName; the keys below add a suffix,
        /// e.g. "DALTEDOR.ApplicationTrip.SecurityPolicy".
        /// </summary>
        public const string ApplicationTripDataModelName = "DALTEDOR.ApplicationTrip";
        public const string ApplicationTripSecurityPolicylName = ApplicationTripDataModelName + ".SecurityPolicy";
        public const string ApplicationTripLogName = ApplicationTripDataModelName + ".ILog";
        public const string ApplicationTripNotificationPolicyName = ApplicationTripDataModelName + ".NotificationPolicy";

        /// <summary>
        /// Static, so it holds for the whole AppDomain rather than per receiver instance.
        /// </summary>
        private static bool configured = false;

        /// <summary>
        /// Обеспечивает первоначальную конфигурацию
        /// </summary>
        public static void EnsureConfigured()
        {
            if (!configured)
            {
                var configurator = new SharePoint.Unity.UnityContainerRegistration();
                IUnityContainer container = configurator.EnsureUnityContainer(ApplicationTripUnityConfiguration.UnityContainerName);

                // Registers every instance into the container obtained above.
                InitializeSolution(container);

                // Set only after InitializeSolution returns, so if it throws, the next call tries
                // the whole setup again.
                configured = true;
            }
        }

        /// <summary>
        /// Конфигурирует
        /// </summary>
        /// <param name="container">Контейнер внедрения зависимостей UnityContainer</param>
        private static void InitializeSolution(IUnityContainer container)
        {
            // Инициализация модели данных приложения
            container.RegisterInstance(ApplicationTripDataModelName, new ApplicationTripDataModelConfigurator().GetDataModel());

            // Инициализация политики безопасности
            container.RegisterInstance(ApplicationTripSecurityPolicylName, new PoliciesConfigurator().GetSecurityPolicy());

            // Инициализация политики уведомлений
            container.RegisterInstance(ApplicationTripNotificationPolicyName, new PoliciesConfigurator().GetNotificationPolicy());

            // Регистрация параметров для EmailNotifier, инициализируемых через UnityContainer (поиск: GetParameter(), InitializeWithUnity)
            container.RegisterInstance("EmailNotifier.From", "noreply@notify.example");
            container.RegisterInstance("EmailNotifier.NotificationTemplatesLibraryInternalName", "ApplicationTripTemplateLibrary");
            // Registered without a name, so resolving ITemplateEngine with no name returns this
            // engine.
            container.RegisterInstance<ITemplateEngine>(new Notification.RazorAdapter.RazorEngine());

            // Логирование
            var logger = new Logger() { ApplicationName = ApplicationTripDataModelName };
            // Registered without a name, so resolving ILog with no name returns this logger.
            container.RegisterInstance<ILog>(logger);
        }
    }
}
