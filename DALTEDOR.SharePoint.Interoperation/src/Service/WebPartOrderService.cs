/*
 * Moves a named web part to a given index within its zone. It does this by iterating over every
 * part on the page and shifting the others down to make room. The public overloads pack the zone,
 * index and title into a WebPartProperties. WebPartIterateService then feeds each part to the
 * per-part SetOrder. Every move is saved immediately through MoveWebPart.
 */
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WebPartOrderService
    {
        /// <summary>
        /// Returns a new instance on each access, so no state is kept between calls.
        /// </summary>
        public WebPartIterateService WebPartIterateServiceInst { get { return new WebPartIterateService(); } }

        public virtual void SetOrder(SPWeb web, string pageUrl, string zone, int index, string webPartTitle)
        {
            var props = new WebPartProperties
            {
                ZoneId = zone,
                OrderIndex = index,
                Title = webPartTitle
            };
            SetOrder(web, pageUrl, props);
        }

        public virtual void SetOrder(SPWeb web, string pageUrl, WebPartProperties properties)
        {
            WebPartIterateServiceInst.Process(web, pageUrl, properties, SetOrder);
        }
         
        /// <summary>
        /// An empty or null ZoneId matches every zone; otherwise only parts already in that zone
        /// are touched. The part whose title equals Title is moved to OrderIndex within its current
        /// zone. Any other part at or past OrderIndex is shifted one place later. Example: with
        /// OrderIndex 2, other parts at ZoneIndex 1, 2 and 3 stay at 1 or move to 3 and 4, and the
        /// titled part goes to 2.
        /// </summary>
        public virtual void SetOrder(SPLimitedWebPartManager webPartManager, WebPart webPart, WebPartProperties properties)
        {
            var zone = webPartManager.GetZoneID(webPart);
            if (string.IsNullOrEmpty(properties.ZoneId) || properties.ZoneId == zone)
            {
                if (webPart.Title == properties.Title)
                {
                    MoveWebPart(webPartManager, webPart, zone, properties.OrderIndex);
                }
                else
                {
                    if (webPart.ZoneIndex >= properties.OrderIndex)
                    {
                        MoveWebPart(webPartManager, webPart, zone, webPart.ZoneIndex + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Saves right after each move, so each part is persisted as soon as it is moved.
        /// </summary>
        protected virtual void MoveWebPart(SPLimitedWebPartManager webPartManager, WebPart webPart, string zoneId, int index)
        {
            webPartManager.MoveWebPart(webPart, zoneId, index);
            webPartManager.SaveChanges(webPart);
        }
    }
}
