/*
 * Keeps a registry of document lists in step with the webs that hold them. Each method opens the
 * web's site collection again under the system account and looks up the entry in that site's root
 * web by the web's server-relative URL and the list's internal name. It then adds or deletes that
 * entry. An add for a pair that is already stored does nothing.
 */
using DALTEDOR.Logging;
using Microsoft.SharePoint;
using DALTEDOR.DocumentStore.Repository;

namespace DALTEDOR.DocumentStore.BL.DocSitesInfo
{
    public class DocSitesService
    {
        private DALTEDOR.DocumentStore.Repository.DocsSitesDocStoreSitesRepository docStoreRepositoryInst;
        private Logger log = new Logger() { ApplicationName = "DALTEDOR.DocumentStore.BL.DocSitesInfo" };

        public DocSitesService()
        {
            DaltedorDocumentRepositoryFactory factory = new DaltedorDocumentRepositoryFactory();
            this.docStoreRepositoryInst = factory.DocsSitesModule.DocStoreSitesRepository;
        }

        public void addListInfo(SPWeb web, string listIntName, string listTitle)
        {
            log.Info(string.Format("Adding list with url: {0}, internalName: {1}, title: {2}", web.ServerRelativeUrl, listIntName, listTitle), "addListInfo()");
            // Reopening the site by its ID with the system account token makes the lookup and
            // write run with system rights rather than the caller's. The passed-in web still
            // supplies the URL and title.
            using (SPSite site = new SPSite(web.Site.ID, SPUserToken.SystemAccount))
            {
                // The root web taken from the new site is disposed here, but the caller's web is
                // left open.
                using (SPWeb systemWeb = site.RootWeb)
                {
                    var existingEntity = this.docStoreRepositoryInst.GetEntityByWebAndListIntName(systemWeb, web.ServerRelativeUrl, listIntName);
                    // The key is the URL plus the internal name, so two lists in one web with
                    // different internal names get separate entries.
                    if (existingEntity != null) return;

                    var entity = new DALTEDOR.DocumentStore.Repository.DocsSitesDocStoreSitesEntity();
                    entity.Title = web.Title;
                    entity.WebUrl = web.ServerRelativeUrl;
                    entity.ListInternalName = listIntName;
                    entity.DocListTitle = listTitle;

                    docStoreRepositoryInst.Add(entity, systemWeb);
                }
            }
        }
        
        public void deleteListInfo(SPWeb web, string listIntName)
        {
            log.Info(string.Format("Deleting entity with webUrl: {0}, listIntName: {1}", web.ServerRelativeUrl, listIntName), "deleteListInfo()");
            using (SPSite site = new SPSite(web.Site.ID, SPUserToken.SystemAccount))
            {
                using (SPWeb systemWeb = site.RootWeb)
                {
                    var entityForDelete = this.docStoreRepositoryInst.GetEntityByWebAndListIntName(systemWeb, web.ServerRelativeUrl, listIntName);
                    // A null result means no entry exists, so nothing is deleted and no error is
                    // raised.
                    if (entityForDelete != null)
                        docStoreRepositoryInst.Delete(entityForDelete, systemWeb);
                }
            }
          
        }
    }
}
