/*
 * Removes a Quick Launch navigation link from the web, either by its title or by its URL. A
 * non-empty Title takes precedence. Rollback does nothing.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Удаляет ссылку из левого навигационного меню
    /// </summary>
    public class RemoveNavigationNodeFromQuickLaunch : IUpgardeElement
    {
        public String Title
        {
            get;
            set;
        }

        public String NavigationUrl
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            QuickLaunchService quickLaunchService = new QuickLaunchService();

            // If both values are set, only Title is used and NavigationUrl is ignored.
            if (String.IsNullOrEmpty(this.Title))
            {
                quickLaunchService.DeleteByUrl(web, NavigationUrl);
            }
            else
            {
                quickLaunchService.DeleteByTitle(web, Title);
            }
        }

        /// <summary>
        /// Deleted links are not recreated.
        /// </summary>
        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
        }

    }
}
