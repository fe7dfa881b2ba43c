/*
 * Moves a web part, found by title, to a given zone and index on the page at PageUrl, through
 * WebPartOrderService. Rollback does nothing, so the earlier position is not restored.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetWebPartOrderOnPage : IUpgardeElement
    {
        #region IUpgardeElement Members

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            WebPartOrderServiceInst.SetOrder(web, PageUrl, ZoneName, IndexInZone, WebPartTitle);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
        }

        /// <summary>
        /// Passed to the service as given, without the MakeFullUrl step used for default view
        /// pages.
        /// </summary>
        public string PageUrl { get; set; }
        public string ZoneName { get; set; }
        public string WebPartTitle { get; set; }
        public int IndexInZone { get; set; }

        #endregion

        /// <summary>
        /// A new service instance is created on each read.
        /// </summary>
        internal WebPartOrderService WebPartOrderServiceInst
        {
            get
            {
                return new WebPartOrderService();
            }
        }
    }
}
