/*
 * Builds the child nodes of a site map from the items of the site's "QuickLaunch" list, ordered by
 * OrderNumber and nested one level by Indent. Area nodes are reloaded from the list on each call
 * under a lock. Other portal nodes are passed to the base provider, and non-portal nodes get an
 * empty collection.
 */
namespace DALTEDOR.Navigation
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Publishing;
    using Microsoft.SharePoint.Publishing.Navigation;
    using Repository;
    using SharePoint.Interoperation.Service;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;

    public class QuickLaunchSiteMapProvider : PortalSiteMapProvider
    {
        /// <summary>
        /// Set in the constructor but not used by the members shown; EnsureAllEntities builds its
        /// own repository.
        /// </summary>
        QuickLaunchQuickLaunchRepository quickLaunchRepository;

        /// <summary>
        /// Reloaded on each area request. If the list is missing it keeps its previous value, which
        /// stays null before any load.
        /// </summary>
        private QuickLaunchQuickLaunchEntity[] AllEntities { get; set; }

        private readonly object syncRoot = new object();

        public QuickLaunchSiteMapProvider()
        {
            NavigationRepositoryFactory factory = new NavigationRepositoryFactory();
            this.quickLaunchRepository = factory.QuickLaunchModule.QuickLaunchRepository;
        }

        public override SiteMapNodeCollection GetChildNodes(SiteMapNode node)
        {
            if (node is PortalSiteMapNode)
            {
                var mappedNode = node as PortalSiteMapNode;
                
                if (mappedNode.Type == NodeTypes.Area)
                {
                    // The lock keeps concurrent requests from replacing AllEntities while another
                    // request is reading it.
                    lock (this.syncRoot)
                    {
                    EnsureAllEntities();

                    SiteMapNodeCollection nodes = new SiteMapNodeCollection();

                    if (this.AllEntities != null && this.AllEntities.Length > 0)
                    {
                        SPWeb web = SPContext.Current.Web;
                        
                        // Items whose Indent equals the smallest value, within 0.000001, become
                        // top-level nodes. Every other item becomes a child of one of them.
                        double lowestIndent = this.AllEntities.Min(qlne => qlne.Indent);

                        var nodesWithId = new Dictionary<int, SiteMapNode>();

                        for (int i = 0; i < this.AllEntities.Length; i++)
                        {
                            if (Math.Abs(this.AllEntities[i].Indent - lowestIndent) < .000001)
                            {
                                // The node key is the item ID, so each top-level node can be found
                                // again by ID in nodesWithId.
                                var currentNode = new SiteMapNode(this, this.AllEntities[i].ID.ToString(), this.AllEntities[i].LinkURL.Url, this.AllEntities[i].Title);
                                nodes.Add(currentNode);
                                nodesWithId.Add(this.AllEntities[i].ID, currentNode);
                            }
                        }

                        for (int i = 0; i < this.AllEntities.Length; i++)
                        {
                            if (Math.Abs(this.AllEntities[i].Indent - lowestIndent) >= .000001)
                            {
                                // A child goes under the nearest top-level item whose OrderNumber
                                // is at or before its own. For example, with items 1 (top), 2
                                // (indented), 3 (top) and 4 (indented), item 2 goes under 1 and
                                // item 4 goes under 3.
                                var majorQl = this.AllEntities.Where(ql => Math.Abs(ql.Indent - lowestIndent) < .000001 && ql.OrderNumber <= this.AllEntities[i].OrderNumber).OrderByDescending(ql => ql.OrderNumber).FirstOrDefault();
                                // When a child comes before every top-level item, it goes under
                                // the first top-level item after it instead.
                                if (majorQl == null)
                                    majorQl = this.AllEntities.Where(ql => Math.Abs(ql.Indent - lowestIndent) < .000001 && ql.OrderNumber >= this.AllEntities[i].OrderNumber).OrderBy(ql => ql.OrderNumber).FirstOrDefault();

                                var nodeCollection = nodes;
                                if (nodesWithId.ContainsKey(majorQl.ID))
                                {
                                    var addTo = nodesWithId[majorQl.ID];
                                    // An empty child collection is replaced by a new one assigned
                                    // to the node, so the children added here stay with that node.
                                    if (addTo.ChildNodes.Count == 0)
                                        addTo.ChildNodes = new SiteMapNodeCollection();
                                    nodeCollection = addTo.ChildNodes;
                                }
                                var currentNode = new SiteMapNode(this, this.AllEntities[i].ID.ToString(), this.AllEntities[i].LinkURL.Url, this.AllEntities[i].Title);
                                nodeCollection.Add(currentNode);
                            }
                        }
                    }
                    return nodes;
                    }
                }
                else
                    return base.GetChildNodes(node);
              
            }
            else
            {
                
                // Nodes that are not portal nodes get no children from this provider.
                return new SiteMapNodeCollection();
            }
        }

        private void EnsureAllEntities()
        {
            SPWeb web = SPContext.Current.Web;

            ListService listSrv = new ListService();
            // Stops if the list does not exist, leaving AllEntities unchanged.
            if (!listSrv.IsExistByInternalName(web, "QuickLaunch"))
                return;

            NavigationRepositoryFactory factory = new NavigationRepositoryFactory();
            QuickLaunchQuickLaunchRepository repo = factory.QuickLaunchModule.QuickLaunchRepository;
            this.AllEntities = repo.GetAllEntities(web, true);

            // Sorts by OrderNumber in ascending order, with null entries first, so that both loops
            // see the items in menu order.
            Array.Sort(this.AllEntities, (x, y) => {
                if (x == null)
                    return -1;
                else if (y == null)
                    return 1;
                else if (x.OrderNumber < y.OrderNumber)
                    return -1;
                else return 1;
            });
        }
    }
}
