/*
 * Creates one page with the given name and layout in a library found by internal name, as a single
 * upgrade step with no rollback.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Entity;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddPageToLibrary: IUpgardeElement
    {
        public string PageName;
        public string LibraryInternalName;
        /// <summary>
        /// Pages use the Body layout unless another is assigned.
        /// </summary>
        public PageLayouts Layout = PageLayouts.Body;

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            new PageService().AddPageToLibrary(web, PageName, LibraryInternalName, Layout);
        }

        /// <summary>
        /// Nothing is undone, so the page stays in the library.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
