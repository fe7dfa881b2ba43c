using Microsoft.Practices.Unity;
using DALTEDOR.Logging;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.XMLLoading.SharePointDataModel;
using DALTEDOR.Security;

namespace DALTEDOR.XMLLoading.Initialization
{
    /// <summary>
    /// Регистрация контейнера  Unity с конфигурацией для компоненты XMLLoading
    /// </summary>
    public class XMLLoadingUnityConfiguration
    {
        #region DataModel

        /// <summary>
        /// Имя контейнера Unity, в котором регистрируется компонета XMLLoading
        /// </summary>
        public const string
            UnityContainerName = "DALTEDOR.XMLLoading.UnityContainer";

        /// <summary>
        /// Имя модели данных, с которой работает компонента XMLLoadingData
        /// </summary>
        public const string XMLLoadingDataModelName = "DALTEDOR.XMLLoading";

        #region SecurityPolicy
        /// <summary>
        /// Имя политик безопасности, для компоненты XMLLoading
        /// </summary>
        public const string XMLLoadingSecurityPolicyName = "DALTEDOR.XMLLoading.SecurityPolicy";
        #endregion

        #region Logging

        /// <summary>
        /// Имя журнала, для компоненты XMLLoading
        /// </summary>
        public const string XMLLoadingLogName = "DALTEDOR.XMLLoading.ILog";

        #endregion

        #region NotifyPolicy

        /// <summary>
        /// Имя политики оповещения, для компоненты XMLLoading
        /// </summary>
        public const string
            XMLLoadingNotificationPolicylName =
                "DALTEDOR.XMLLoading.NotificationPolicy";
        #endregion

        #endregion

        private static bool configured = false;

        /// <summary>
        /// Гарантирует конфигурирование компоненты XMLLoading
        /// </summary>
        public static void EnsureConfigured()
        {
            if (!configured)
            {
                UnityContainerRegistration unRegistration = new UnityContainerRegistration();
                IUnityContainer container =
                    unRegistration.EnsureUnityContainer(XMLLoadingUnityConfiguration.
                                                            UnityContainerName);

                InitializeSolution(container);
                configured = true;
            }
        }

        private static void InitializeSolution(IUnityContainer container)
        {
            //Модель данных
            container.RegisterInstance(XMLLoadingDataModelName,
                                       new XMLLoadingDataModelConfigurator().GetDataModel());

            //Политики Security
            //SecurityPolicy:XMLLoading
            container.RegisterInstance(XMLLoadingSecurityPolicyName,
                                       new PoliciesConfigurator().GetSecurityPolicy());

            //Политика оповещения
            container.RegisterInstance("EmailNotifier.From", "notifier@mail.example");
            container.RegisterInstance("EmailNotifier.NotificationTemplatesLibraryInternalName", "XMLLoadingTemplateLibrary");

            //Журнал
            var loggin = new Logger {ApplicationName = XMLLoadingUnityConfiguration.XMLLoadingDataModelName};
            container.RegisterInstance<ILog>(loggin);
        }
    }
}
