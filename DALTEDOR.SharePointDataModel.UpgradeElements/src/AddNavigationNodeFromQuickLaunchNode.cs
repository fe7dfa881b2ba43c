/*
 * Adds a child navigation node under a parent node found by title, and removes it again by title.
 * With OnRootWeb, both Apply and Rollback use the site collection's root web instead of the given
 * web.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddNavigationNodeFromQuickLaunchNode : IUpgardeElement
    {
        public string ChildTitle { get; set; }

        public string ChildWebObjectURL { get; set; }

        public string ParentTitle { get; set; }

        public bool OnRootWeb { get; set; }
         

        private NavigationBarService NavigationBarService
        {
            get { return new NavigationBarService(); }
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            NavigationBarService.AddQuickLaunchNodeToParentNode(OnRootWeb ? web.Site.RootWeb : web, ParentTitle, ChildTitle, ChildWebObjectURL);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            // The node to delete is matched only by ChildTitle; the parent title and the URL play
            // no part.
            NavigationBarService.DeleteNodeByTitle(OnRootWeb ? web.Site.RootWeb : web, ChildTitle);
        }
    }
}
