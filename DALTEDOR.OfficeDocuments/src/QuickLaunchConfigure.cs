/*
 * Adds a titled link to a site's Quick Launch through the navigation repository, unless an entry
 * with that title already exists. The feature receivers call it on activation with a title, a
 * site-relative path and an order number.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Navigation.Repository;

namespace DALTEDOR.OfficeDocuments
{
    public class QuickLaunchConfigure
    {
        public void AddToQuickLaunch(SPWeb web, string linkTitle, string linkUrl, int index)
        {
           var  navigationRepositoryFactory = new NavigationRepositoryFactory();
           var quickLaunchQuickLaunchRepository = navigationRepositoryFactory.QuickLaunchModule.QuickLaunchRepository;
           var QuickLaunchItems = quickLaunchQuickLaunchRepository.GetAllEntities(web, false);

            // Only an exact title match blocks the add, so reactivating a feature does not
            // duplicate the link. The path is appended to the web's server-relative URL; for
            // example, "/sites/a" plus "/TaskPage.aspx" gives "/sites/a/TaskPage.aspx".
            if (QuickLaunchItems.Where(ql => ql.Title == linkTitle).Count() == 0)
                quickLaunchQuickLaunchRepository.Add(
                    new QuickLaunchQuickLaunchEntity
                        {
                            Title = linkTitle,
                            LinkURL = new SPFieldUrlValue(web.ServerRelativeUrl + linkUrl),
                            Indent = 0,
                            OrderNumber = index,
                        },
                    web);
        }
    }
}
