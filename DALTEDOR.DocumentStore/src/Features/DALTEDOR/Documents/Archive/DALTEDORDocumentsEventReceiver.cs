using System;
using System.Linq;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using DALTEDOR.Navigation.Repository;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.DocumentStore.BL;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.SharePoint.Interoperation.Service;
using Microsoft.Practices.Unity;
using DALTEDOR.DocumentStore.Initialization;
using DALTEDOR.DocumentStore.BL.DocSitesInfo;

namespace DALTEDOR.DocumentStore.Features.DALTEDOR.Documents.Archive
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("97d0360f-14c5-4947-ae64-b0340e14b372")]
    [UnityContainer("DALTEDOR.UnityContainer")]
    public class DALTEDORDocumentsEventReceiver : DALTEDORDocumentsFeatureReceiver
    {
        /// <summary>
        /// Модель данных
        /// </summary>
        [Dependency("DALTEDOR.Documents")]
        public DataModel DataModel { get; set; }

        /// <summary>
        /// Сервис конфигурирвоания модели данных
        /// </summary>
        [Dependency]
        public DataModelConfigurationService DataModelConfigurationService { get; set; }

        /// <summary>
        /// Сервис для работы с информацией репозитариев
        /// </summary>
        private DocSitesService docService;

        /// <summary>
        /// Handles the Feature Activated event. Performs provisioning operations
        /// </summary>
        /// <param name="properties"></param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;


            DataModelConfigurationService.Install(DataModel, "Archive", web);
            QuickLaunchConfigure(web);

            ListService listService = new ListService();
            if (!listService.IsExistByInternalName(web.Site.RootWeb, "DocStoreSites"))
            {
                DataModelConfigurationService.Install(DataModel, "DocsSites", web.Site.RootWeb);
            }

            docService = new DocSitesService();
            docService.addListInfo(web, "Archive", "Архив");

        }

        /// <summary>
        /// Метод вызывается перед тем, как функция деактивируется
        /// </summary>
        /// <param name="properties">Свойства фичи</param>
        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;

            docService = new DocSitesService();
            docService.deleteListInfo(web, "Archive");

        }

        /// <summary>
        /// Конфигурирование быстрого запуска сайта
        /// </summary>
        /// <param name="web">Сайт</param>
        private void QuickLaunchConfigure(SPWeb web)
        {
            NavigationRepositoryFactory navigationRepositoryFactory = new NavigationRepositoryFactory();
            QuickLaunchQuickLaunchRepository repository = navigationRepositoryFactory.QuickLaunchModule.QuickLaunchRepository;

            var quickLaunchItems = repository.GetAllEntities(web, false);
            if (quickLaunchItems.Where(ql => ql.Title == "Архив").Count() == 0)
                repository.Add(new QuickLaunchQuickLaunchEntity()
                {
                    Title = "Архив",
                    LinkURL = new SPFieldUrlValue(web.ServerRelativeUrl + "/Archive/Forms/AllItems.aspx"),
                    Indent = 0,
                    OrderNumber = 2
                }, web);
        }
    }
}
