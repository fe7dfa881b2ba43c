/*
 * Visits every web part on a page in the shared personalization scope and hands each one, with the
 * same properties object, to a caller-supplied action. The URL overload resolves the file and
 * delegates to the SPFile overload. That overload opens and disposes the web part manager around
 * the manager overload. The URL overload calls Update on the file only after the manager is
 * disposed. The actions must save their own changes, because nothing here calls SaveChanges.
 */
using System;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebPartIterateService
    {
        public virtual void Process(SPWeb web, string pageUrl, WebPartProperties properties, Action<SPLimitedWebPartManager, WebPart, WebPartProperties> processor)
        {
            var spFile = web.GetFile(pageUrl);
            Process(web, spFile, properties, processor);
            // Runs after the using block in the SPFile overload has disposed the manager, so the
            // file is updated once all actions have run.
            spFile.Update();
        }

        public virtual void Process(SPWeb web, SPFile page, WebPartProperties properties, Action<SPLimitedWebPartManager, WebPart, WebPartProperties> processor)
        {
            using (var webPartManager = page.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                Process(web, webPartManager, properties, processor);
            }
        }

        public virtual void Process(SPWeb web, SPLimitedWebPartManager webPartManager, WebPartProperties properties, Action<SPLimitedWebPartManager, WebPart, WebPartProperties> processor)
        {
            // Every web part is passed, whatever its title or zone, and filtering is left to the
            // action.
            foreach (WebPart webPart in webPartManager.WebParts)
            {
                processor(webPartManager, webPart, properties);
            }
        }
    }
}
