/*
 * Base for elements that change one property of a web part found by title on a page. Apply builds
 * the server-relative page URL and passes the web part service a callback. Through that callback,
 * each subclass's ChangeWebPartProperty applies its setting. Rollback does nothing for any
 * subclass.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public abstract class SetWebPartProperty : IUpgardeElement
    {
        private WebPartService webPartService;

        public String WebPartTitle
        {
            get;
            set;
        }

        public String PageRelativeUrl
        {
            get;
            set;
        }

        public virtual void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // ConcatUrls joins the two parts with one slash, so "/sub" and "Pages/a.aspx" give
            // "/sub/Pages/a.aspx".
            var fullPageUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, PageRelativeUrl);
            WebPartService.SetProperties(web, fullPageUrl, WebPartTitle, wp => ChangeWebPartProperty(wp));
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
        }

        /// <summary>
        /// The service is created on first use and then kept for the life of the element.
        /// </summary>
        protected WebPartService WebPartService
        {
            get
            {
                if (webPartService == null)
                {
                    webPartService = new WebPartService();
                }

                return webPartService;
            }
        }

        /// <summary>
        /// Subclasses cast the web part to the type they need and set their one property.
        /// </summary>
        protected abstract void ChangeWebPartProperty(WebPart webPart);
    }
}
