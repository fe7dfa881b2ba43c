/*
 * Runs caller-supplied actions against a page's shared-scope web part manager while unsafe updates
 * are enabled on the web. One path hands the whole manager to an action that does its own lookup
 * and saving. The other path matches parts by title and saves each one after its action. Both URL
 * overloads call Update on the file and then switch AllowUnsafeUpdates back off.
 */
using System;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebPartProcessService
    {
        public virtual void Process(SPWeb web, string pageUrl, WebPartProperties properties, Action<SPLimitedWebPartManager, WebPartProperties> processor)
        {
            var spFile = web.GetFile(pageUrl);
            web.AllowUnsafeUpdates = true;
            Process(web, spFile, properties, processor);
            spFile.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// The action receives the manager itself and must find and save any parts it changes. The
        /// manager is disposed as soon as the action returns.
        /// </summary>
        public virtual void Process(SPWeb web, SPFile page, WebPartProperties properties, Action<SPLimitedWebPartManager, WebPartProperties> processor)
        {
            using (var webPartManager = page.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                processor(webPartManager, properties);
            }
        }

        /// <summary>
        /// Every part whose title equals webPartTitle exactly is processed and saved, not only the
        /// first. If none match, the file is still updated.
        /// </summary>
        public virtual void Process(SPWeb web, string pageUrl, string webPartTitle, Action<WebPart> processor)
        {
            var spFile = web.GetFile(pageUrl);
            web.AllowUnsafeUpdates = true;
            using (var webPartManager = spFile.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                foreach (WebPart webPart in webPartManager.WebParts)
                {
                    if (webPart.Title == webPartTitle)
                    {
                        processor(webPart);
                        webPartManager.SaveChanges(webPart);
                    }
                }
            }
            spFile.Update();
            web.AllowUnsafeUpdates = false;
        }
    }
}
