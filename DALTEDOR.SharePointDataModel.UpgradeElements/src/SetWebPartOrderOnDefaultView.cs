/*
 * Moves a web part, found by title, to a zone and index on the page of a list's default view.
 * Apply finds the list by internal name, builds the page URL from DefaultViewUrl and hands it to
 * WebPartOrderService. Rollback does nothing, so the new order stays in place.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetWebPartOrderOnDefaultView : IUpgardeElement
    {

        public string ListInternalName { get; set; }
        public string ZoneName { get; set; }
        public string WebPartTitle { get; set; }
        public int IndexInZone { get; set; }

        /// <summary>
        /// Defaults to an empty zone name and index 0.
        /// </summary>
        public SetWebPartOrderOnDefaultView()
        {
            ZoneName = string.Empty;
            IndexInZone = 0;
        }
        #region IUpgardeElement Members

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            SPList list = ListServiceInst.GetByInternalName(web, ListInternalName);
            // The value passed on is the full URL that SPSite.MakeFullUrl builds from the list's
            // default view URL.
            string pageServerRelativeUrl = web.Site.MakeFullUrl(list.DefaultViewUrl);
            WebPartOrderServiceInst.SetOrder(web, pageServerRelativeUrl, ZoneName, IndexInZone, WebPartTitle);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            
        }

        #endregion

        /// <summary>
        /// This property and WebPartOrderServiceInst both return a new instance on each read.
        /// </summary>
        internal ListService ListServiceInst
        {
            get
            {
                return new ListService();
            }
        }

        internal WebPartOrderService WebPartOrderServiceInst
        {
            get
            {
                return new WebPartOrderService();
            }
        }
    }
}
