/*
 * Removes web parts from a page through its SPLimitedWebPartManager. The public Process overrides
 * the base web part service; it gets the web parts matching the title through the inherited Get
 * and passes them to the protected Process, which deletes each one.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.WebPartPages;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace  DALTEDOR.AB.Common.SP10.Service
{
    public class BaseRemoveWebPartService : BaseWebPartService
    {
        public override void Process(SPLimitedWebPartManager webPartManager, string webPartTitle)
        {
            CheckHelper.CheckNull(webPartManager, "webPartManager");
            CheckHelper.CheckNull(webPartTitle, "webPartFileName");

            List<WebPart> webPartList = Get(webPartManager, webPartTitle);
            // Nothing is deleted when Get returns null or finds no match.
            if (webPartList != null && webPartList.Count > 0)
            {
                Process(webPartManager, webPartList);
            }
        }
        protected virtual void Process(
            SPLimitedWebPartManager webPartManager, List<WebPart> webPartList)
        {
            CheckHelper.CheckNull(webPartManager, "webPartManager");
            CheckHelper.CheckNull(webPartList, "webPartList");
            foreach (WebPart webPart in webPartList)
            {
                // Deletion goes through the manager while a separate list is iterated, so the
                // manager's own collection is not enumerated as it changes.
                webPartManager.DeleteWebPart(webPart);
            }
        }
    }
}
