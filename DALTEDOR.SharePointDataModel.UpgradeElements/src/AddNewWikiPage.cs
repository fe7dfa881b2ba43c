/*
 * Creates an empty wiki page named NewPageName in the library whose title is LibraryTitle, and
 * deletes that page again on rollback. The library is identified by title, not by internal name. A
 * new PageService is built on each access.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddNewWikiPage : IUpgardeElement
    {
        public string NewPageName { get; set; }

        public string LibraryTitle { get; set; }

        private PageService PageService
        {
            get { return new PageService(); }
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            PageService.CreateEmptyWikiPage(web, NewPageName, LibraryTitle);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            PageService.DeleteWikiPage(web, NewPageName, LibraryTitle);
        }
    }
}
