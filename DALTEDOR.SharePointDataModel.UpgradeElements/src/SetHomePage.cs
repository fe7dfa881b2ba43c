/*
 * Makes the page at the given web-relative URL the web's home page through the page service. It is
 * a single upgrade step with no rollback.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetHomePage: IUpgardeElement
    {
        public string WebRelativeURL;

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            new PageService().SetAsHome(web, WebRelativeURL);
        }

        /// <summary>
        /// Nothing is undone, so the earlier home page is not restored.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }
    }
}
