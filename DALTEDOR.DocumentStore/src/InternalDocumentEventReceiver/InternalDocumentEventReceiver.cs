using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.DocumentStore.BL;
using Microsoft.Office.Server.Diagnostics;
using DALTEDOR.DocumentStore.Repository;
using DALTEDOR.DocumentStore.Initialization;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;

namespace DALTEDOR.DocumentStore.InternalDocumentEventReceiver
{
    /// <summary>
    /// Обработчик событий списка внутренних документов
    /// </summary>
    [UnityContainer("DALTEDOR.UnityContainer")]
    public class InternalDocumentEventReceiver : DALTEDORDocumentsEventReceiver
    {
        /// <summary>
        /// Репозиторий для внутренних документов
        /// </summary>
        private InternalDocumentsInternalDocumentsRepository internalDocumentsRepository;

        [Dependency]
        public DocumentStoreService DocumentStoreService { get; set; }

        [Dependency]
        public DepartmentQuickLaunchService DepartmentQuickLaunchService { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public InternalDocumentEventReceiver()
        {
            DaltedorDocumentRepositoryFactory repositoryFactory = new DaltedorDocumentRepositoryFactory();
            internalDocumentsRepository = repositoryFactory.InternalDocumentsModule.InternalDocumentsRepository;
        }

        /// <summary>
        /// Добавление элемента в список внутренних документов
        /// </summary>
        /// <param name="properties">Свойства элемента</param>
        public override void ItemAdding(SPItemEventProperties properties)
        {
            PortalLog.LogString("DALTEDOR.Documents InternalDocumentEventReceiver.ItemAdding()");
        }

        /// <summary>
        /// Обработка события после добавления элемента в список внутренних документов
        /// </summary>
        /// <param name="properties">Свойства элемента</param>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            PortalLog.LogString("DALTEDOR.Documents InternalDocumentEventReceiver.ItemAdded()");
            if (properties.ListItem.Folder != null)
                if (properties.ListItem.Folder.ParentFolder.Name == "InternalDocuments")
                    DepartmentQuickLaunchService.SetRootFolder(properties.Web, properties.ListItem.Folder);
                else if (properties.ListItem.Folder.ParentFolder.Name == DepartmentQuickLaunchService.GetRootFolderName(properties.Web))
                    DepartmentQuickLaunchService.AddChildFolder(properties.Web, properties.ListItem.Folder); 
        }

        /// <summary>
        /// Обработка события перед удалением элемента из списка внутренних документов
        /// </summary>
        /// <param name="properties">Свойства элемента</param>
        public override void ItemDeleting(SPItemEventProperties properties)
        {
            PortalLog.LogString("DALTEDOR.Documents InternalDocumentEventReceiver.ItemDeleting()");
            if (properties.ListItem.Folder != null)
                DepartmentQuickLaunchService.DeleteFolder(properties.Web, properties.ListItem.Folder);
            if ((bool)properties.ListItem["IsPublic"])
                using (SPSite site = new SPSite(properties.Site.ID, SPUserToken.SystemAccount))
                    DocumentStoreService.DeleteInternalDocument(properties.ListItem.File, site);
        }

        /// <summary>
        /// Обработка события после удаления элемента из списка внутренних документов
        /// </summary>
        /// <param name="properties">Свойства элемента</param>
        public override void ItemDeleted(SPItemEventProperties properties)
        {
            PortalLog.LogString("DALTEDOR.Documents InternalDocumentEventReceiver.ItemDeleted()");
            // ItemDeleted gets no ListItem: a deleted folder's own link went in ItemDeleting, and once the shown
            // folder is gone the department's folder links are built anew.
            SPFolder folder = properties.Web.GetFolder(properties.BeforeUrl);
            if (!properties.List.RootFolder.SubFolders.Cast<SPFolder>().Any(f => f.Name == DepartmentQuickLaunchService.GetRootFolderName(properties.Web)))
                DepartmentQuickLaunchService.SetRootFolder(properties.Web, folder); 
        }

        /// <summary>
        /// Обработка события после обновления элемента из списка внутренних документов
        /// </summary>
        /// <param name="properties">Свойства элемента</param>
        public override void ItemUpdated(SPItemEventProperties properties)
        {
            PortalLog.LogString("DALTEDOR.Documents InternalDocumentEventReceiver.ItemUpdated()");
            if ((bool)properties.ListItem["IsPublic"])
                using (SPSite site = new SPSite(properties.Site.ID, SPUserToken.SystemAccount))
                    DocumentStoreService.AddInternalDocument(properties.ListItem.File, site);
            else
                using (SPSite site = new SPSite(properties.Site.ID, SPUserToken.SystemAccount))
                    DocumentStoreService.DeleteInternalDocument(properties.ListItem.File, site);
        }

        /// <summary>
        /// Обработка события после перемещения элемента в списке внутренних документов
        /// </summary>
        /// <param name="properties">Свойства элемента</param>
        public override void ItemFileMoved(SPItemEventProperties properties)
        {
            PortalLog.LogString("DALTEDOR.Documents InternalDocumentEventReceiver.ItemFileMoved()");
            if (properties.ListItem.Folder != null)
            {
                if (properties.ListItem.Folder.ParentFolder.Name == "InternalDocuments")
                    DepartmentQuickLaunchService.SetRootFolder(properties.Web, properties.ListItem.Folder);
                else if (properties.ListItem.Folder.ParentFolder.Name == DepartmentQuickLaunchService.GetRootFolderName(properties.Web))
                    DepartmentQuickLaunchService.AddChildFolder(properties.Web, properties.ListItem.Folder);
            }
            if ((bool)properties.ListItem["IsPublic"])
                using (SPSite site = new SPSite(properties.Site.ID, SPUserToken.SystemAccount))
                    DocumentStoreService.AddInternalDocument(properties.ListItem.File, site);
        }

        /// <summary>
        /// Обработка события перед перемещением элемента в списке внутренних документов
        /// </summary>
        /// <param name="properties">Свойства элемента</param>
        public override void ItemFileMoving(SPItemEventProperties properties)
        {
            PortalLog.LogString("DALTEDOR.Documents InternalDocumentEventReceiver.ItemFileMoving()");
            if (properties.ListItem.Folder != null)
                DepartmentQuickLaunchService.DeleteFolder(properties.Web, properties.ListItem.Folder);
            if ((bool)properties.ListItem["IsPublic"])
                using (SPSite site = new SPSite(properties.Site.ID, SPUserToken.SystemAccount))
                    DocumentStoreService.DeleteInternalDocument(properties.ListItem.File, site);
        }
    }
}
