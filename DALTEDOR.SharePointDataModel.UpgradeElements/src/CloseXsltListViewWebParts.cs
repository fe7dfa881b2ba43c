/*
 * Closes, or on rollback reopens, every XsltListViewWebPart on the page at Url. Apply and Rollback
 * differ only in the flag they pass to one shared routine. That routine walks the page's
 * shared-scope web parts and saves each matching part straight after changing it.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using WebPart = System.Web.UI.WebControls.WebParts.WebPart;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Закрывает вебпарты представлений списков на странице (при откате открывает их)
    /// </summary>
    public class CloseXsltListViewWebParts : IUpgardeElement
    {
        /// <summary>
        /// Адрес страницы
        /// </summary>
        public String Url
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            CloseOrOpenXsltListViewWebParts(web, true);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            CloseOrOpenXsltListViewWebParts(web, false);
        }

        private void CloseOrOpenXsltListViewWebParts(SPWeb web, Boolean close)
        {
            // The shared personalization scope changes the page for all users, and the using block
            // disposes the manager after the loop.
            using (SPLimitedWebPartManager manager = web.GetLimitedWebPartManager(Url, PersonalizationScope.Shared))
            {
                foreach (WebPart webPart in manager.WebParts)
                {
                    // Web parts of other types fail the cast and are left as they are.
                    XsltListViewWebPart listViewWebPart = webPart as XsltListViewWebPart;
                    if (listViewWebPart != null)
                    {
                        if (close)
                        {
                            manager.CloseWebPart(listViewWebPart);
                        }
                        else
                        {
                            manager.OpenWebPart(listViewWebPart);
                        }

                        // Changes are saved per web part inside the loop instead of once after it.
                        manager.SaveChanges(listViewWebPart);
                        web.Update();
                    }
                }
            }
        }
    }
}
