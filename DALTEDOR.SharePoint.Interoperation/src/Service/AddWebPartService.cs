/*
 * Adds, finds and removes web parts on a page through its shared-scope limited web part manager,
 * mostly Content Editor parts whose content is a single p element holding the given text. Content
 * Editor parts are later recognized by searching that text, so the content string doubles as the
 * lookup key for IsContentEditorWebPartExist and RemoveContentEditorWP. Content Editor changes are
 * bracketed by setting AllowUnsafeUpdates on the web to true and then false.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using System.Xml;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using DALTEDOR.Core;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class AddWebPartService : WebPartService
    {
        public virtual void AddContentEditorWP(SPWeb web, String destPageRelativeUrl, String content, PartChromeType chromeType)
        {
            // Only this overload validates its arguments up front; the other overloads use theirs
            // directly.
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(destPageRelativeUrl, "destPageRelativeUrl");
            CheckHelper.CheckNull(content, "content");
            CheckHelper.CheckNull(chromeType, "chromeType");

            SPFile file = web.GetFile(destPageRelativeUrl);
            using (SPLimitedWebPartManager webPartManager = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                // Setting InnerText stores content as literal text, so any markup in it is escaped
                // rather than parsed into child elements.
                XmlDocument doc = new XmlDocument();
                XmlElement el = doc.CreateElement("p");
                el.InnerText = content;

                ContentEditorWebPart contentEdWP = new ContentEditorWebPart() 
                { 
                    Content = el, 
                    ChromeType = chromeType
                };

                web.AllowUnsafeUpdates = true;
                // The part goes to an empty zone ID at index 0, unlike the overload below, which
                // takes the zone and index from its callers.
                webPartManager.AddWebPart(contentEdWP, String.Empty, 0);
                web.AllowUnsafeUpdates = false;
            }
        }

        /// <summary>
        /// Same steps as the overload above, but also sets title and title icon and uses the
        /// caller's zone and index.
        /// </summary>
        public void AddContentEditorWP(SPWeb web, String destPageRelativeUrl, String content, String titleIconImageUrl, String destZoneName, String webPartTitle, int destZoneIndex, PartChromeType chromeType)
        {
            SPFile file = web.GetFile(destPageRelativeUrl);
            using (SPLimitedWebPartManager webPartManager = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                XmlDocument doc = new XmlDocument();
                XmlElement el = doc.CreateElement("p");
                el.InnerText = content;

                ContentEditorWebPart contentEdWP = new ContentEditorWebPart() { Content = el, Title = webPartTitle, TitleIconImageUrl = titleIconImageUrl, ChromeType = chromeType };

                web.AllowUnsafeUpdates = true;
                webPartManager.AddWebPart(contentEdWP, destZoneName, destZoneIndex);
                web.AllowUnsafeUpdates = false;
            }
        }

        public void RemoveContentEditorWP(SPWeb web, String destPageRelativeUrl, String content)
        {
            SPFile file = web.GetFile(destPageRelativeUrl);
            using (SPLimitedWebPartManager webPartManager = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                ContentEditorWebPart contentEdWP = null;
                // Only the first Content Editor part whose text contains content, compared
                // case-sensitively, is taken; for example content Hello matches a part holding
                // Hello world, and any later matches stay on the page.
                foreach (object webPart in webPartManager.WebParts)
                    if (webPart is ContentEditorWebPart && (webPart as ContentEditorWebPart).Content.InnerText != null && (webPart as ContentEditorWebPart).Content.InnerText.Contains(content))
                    {
                        contentEdWP = webPart as ContentEditorWebPart;
                        break;
                    }

                // No match is not an error; the method returns without touching the page.
                if (contentEdWP == null)
                    return;

                web.AllowUnsafeUpdates = true;
                webPartManager.DeleteWebPart(contentEdWP);
                web.AllowUnsafeUpdates = false;
            }
        }

        public void AddWebPartToPage(SPWeb web, string destPageRelativeUrl, WebPart targetWebPart, String zoneID, int zoneIndex)
        {
            // Unlike the Content Editor methods, this calls SaveChanges on the part and leaves
            // AllowUnsafeUpdates as it is.
            using (var webPartManager = web.GetLimitedWebPartManager(destPageRelativeUrl, PersonalizationScope.Shared))
            {
                webPartManager.AddWebPart(targetWebPart, zoneID, zoneIndex);
                webPartManager.SaveChanges(targetWebPart);
            }
        }

        /// <summary>
        /// Applies the same substring rule as RemoveContentEditorWP, so true means that method
        /// would find a part to delete.
        /// </summary>
        public Boolean IsContentEditorWebPartExist(SPWeb web, String destPageRelativeUrl, String content)
        {
            SPFile file = web.GetFile(destPageRelativeUrl);
            using (SPLimitedWebPartManager webPartManager = file.GetLimitedWebPartManager(PersonalizationScope.Shared))
            {
                foreach (object webPart in webPartManager.WebParts)
                    if (webPart is ContentEditorWebPart && (webPart as ContentEditorWebPart).Content.InnerText != null && (webPart as ContentEditorWebPart).Content.InnerText.Contains(content))
                        return true;
                return false;
            }
        }
    }
}
