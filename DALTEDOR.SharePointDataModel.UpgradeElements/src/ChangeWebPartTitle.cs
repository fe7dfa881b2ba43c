/*
 * Renames a web part on a page: Apply changes its title from OldTitle to NewTitle through
 * WebPartService, and Rollback calls the same service with the titles swapped, so it finds the
 * part by NewTitle.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class ChangeWebPartTitle : IUpgardeElement
    {
        /// <summary>
        /// One service instance is created per element and shared by Apply and Rollback.
        /// </summary>
        private WebPartService webPartService = new WebPartService();

        #region Properties

        public string OldTitle { get; set; }
        public string NewTitle { get; set; }
        public string PageUrl { get; set; }

        #endregion

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            webPartService.ChangeWebPartTitle(web, PageUrl, OldTitle, NewTitle);
        }
        
        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            webPartService.ChangeWebPartTitle(web, PageUrl, NewTitle, OldTitle);
        }
    }
}
