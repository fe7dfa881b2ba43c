/*
 * Creates a navigation menu entry named ParentName, with link ParentURL and the given child
 * entries. It works on the given web or, with OnRootWeb, on the site collection's root web.
 * Rollback deletes the entry by ParentName.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddNavigationNodeToNavigationBar : IUpgardeElement
    {
        public Dictionary<string, string> Children { get; set; }

        public string ParentName { get; set; }

        public string ParentURL { get; set; }

        public bool OnRootWeb { get; set; }

        private NavigationBarService NavigationBarService
        {
            get { return new NavigationBarService(); }
        }

        /// <summary>
        /// Apply is virtual so a derived element can decide whether to run it; Rollback is not
        /// virtual.
        /// </summary>
        public virtual void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            NavigationBarService.CreateMenu(OnRootWeb ? web.Site.RootWeb : web, ParentName, ParentURL, Children);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            NavigationBarService.DeleteNodeByTitle(OnRootWeb ? web.Site.RootWeb : web, ParentName);
        }
    }
}
