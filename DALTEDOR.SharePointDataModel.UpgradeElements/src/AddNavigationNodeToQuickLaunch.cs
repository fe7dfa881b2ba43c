/*
 * Adds a quick launch link and deletes it again by URL. Apply puts the node under Heading or, with
 * AddWithoutParent, at the top level with no heading. Rollback needs only the URL. Both methods
 * build the URL the same way, so NavigationUrl and AddChildWebUrlPrefix must hold the same values
 * in both calls, or Rollback will look for a different URL.
 */
#region

using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint.Navigation;

#endregion

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddNavigationNodeToQuickLaunch : IUpgardeElement
    {
        /// <summary>
        /// Created lazily by the QuickLaunchService property and then reused for the lifetime of
        /// this element.
        /// </summary>
        private QuickLaunchService quickLaunchService;

        public AddNavigationNodeToQuickLaunch()
        {
            AddWithoutParent = false;
        }

        public string NavigationUrl { get; set; }

        public string NodeTitle { get; set; }

        public SPQuickLaunchHeading Heading { get; set; }

        public bool AddChildWebUrlPrefix { get; set; }

        /// <summary>
        /// If no parent node is specified and it is set true all nodes added without heading and does not creates redundant headings 
        /// </summary>
        public bool AddWithoutParent { get; set; }
        
        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var navUrl = NavigationUrl;
            // With the prefix, "/sites/team" and "Lists/Tasks" become "/sites/team/Lists/Tasks";
            // without it, the link is used as given.
            if (AddChildWebUrlPrefix)
                navUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, NavigationUrl);
            if (AddWithoutParent)
                QuickLaunchService.AddNodeWithoutParent(web, navUrl, NodeTitle);
            else
                QuickLaunchService.AddNodeToHeading(web, navUrl, NodeTitle, Heading);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            var navUrl = NavigationUrl;
            if (AddChildWebUrlPrefix)
                navUrl = SPUtility.ConcatUrls(web.ServerRelativeUrl, NavigationUrl);
            QuickLaunchService.DeleteByUrl(web, navUrl);
        }

        protected QuickLaunchService QuickLaunchService
        {
            get
            {
                if (quickLaunchService == null)
                    quickLaunchService = new QuickLaunchService();
                return quickLaunchService;
            }
        }
    }
    
}
