/*
 * Adds a child node, with its title and URL, under a parent node found by ParentTitle on the given
 * web. On rollback it deletes the node whose title is ChildTitle. Unlike the other navigation
 * elements here, it has no root-web option.
 */
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePointDataModel;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddNavigationNodeToParentNode : IUpgardeElement
    {
        public string ChildTitle { get; set; }

        public string ChildURL { get; set; }

        public string ParentTitle { get; set; }

        private NavigationBarService NavigationBarService
        {
            get { return new NavigationBarService(); }
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            NavigationBarService.AddChildNodeToParentNode(web, ParentTitle, ChildTitle, ChildURL);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<string, object> context)
        {
            NavigationBarService.DeleteNodeByTitle(web,ChildTitle);
        }
    }
}
