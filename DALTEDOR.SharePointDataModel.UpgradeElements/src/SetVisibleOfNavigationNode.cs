/*
 * Shows or hides a navigation node, identified by a server-relative URL, on the current web or on
 * the site's root web, and does the opposite on rollback. No state goes through the context
 * dictionary; the rollback action depends on IsVisible alone.
 */
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.SharePointDataModel;
using DALTEDOR.SharePoint.Interoperation.Service;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class SetVisibleOfNavigationNode : IUpgardeElement 
    {
        #region Methods

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            if (IsVisible)
                NavigationBarService.ShowNode(OnRootWeb ? web.Site.RootWeb : web, ServerRelativeWebURL);
            else
                NavigationBarService.HideNode(OnRootWeb ? web.Site.RootWeb: web, ServerRelativeWebURL);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // Rollback always inverts Apply. For example, IsVisible true shows the node on Apply
            // and hides it on Rollback, whatever its state was before.
            if (IsVisible)
                NavigationBarService.HideNode(OnRootWeb ? web.Site.RootWeb : web, ServerRelativeWebURL);                
            else
                NavigationBarService.ShowNode(OnRootWeb ? web.Site.RootWeb : web, ServerRelativeWebURL);                
        }

        #endregion

        #region Properties

        /// <summary>
        /// A new service is created on every read.
        /// </summary>
        private NavigationBarService NavigationBarService
        {
            get { return new NavigationBarService(); }
        }
        public string ServerRelativeWebURL { get; set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// When true, Apply and Rollback both act on web.Site.RootWeb instead of the web passed in.
        /// </summary>
        public bool OnRootWeb { get; set; }

        #endregion
        
    }
}
