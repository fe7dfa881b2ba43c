/*
 * Adds and deletes quick-launch entries of a web, by title or by URL, either under a standard
 * heading or at the top level.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Navigation;
using System;
using System.Diagnostics.Contracts;
using System.Linq;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class QuickLaunchService
    {
        public void DeleteByTitle(SPWeb web, string Title)
        {
            // The nodes are copied into an array first, so deleting from the live collection does
            // not disturb the loop.
            var topBarNodes = web.Navigation.QuickLaunch.OfType<SPNavigationNode>().ToArray();
            web.AllowUnsafeUpdates = true;
            DeleteByTitleInternal(topBarNodes, Title);
            web.Update();
            web.AllowUnsafeUpdates = false;
        }

        private void DeleteByTitleInternal(SPNavigationNode[] nodes, string Title)
        {
            // Every node with a matching title is deleted together with its subtree. Matched nodes
            // are not searched further, while others are searched recursively through a fresh
            // array of their children.
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i].Title == Title)
                {
                    nodes[i].Delete();
                }
                else
                {
                    if (nodes[i].Children != null)
                    {
                        var childrens = nodes[i].Children.Cast<SPNavigationNode>().ToArray();
                        DeleteByTitleInternal(childrens, Title);
                    }
                }
            }
        }

        public void DeleteByUrl(SPWeb web, string navigationUrl)
        {
            var node = web.Navigation.GetNodeByUrl(navigationUrl);
            Contract.Assert(node != null, string.Format("Узела с url={0} НЕ существует в панели бытрого запуска", navigationUrl));
            // When no node has this URL, this check leaves nothing to delete.
            if (node != null)
            {
                node.Delete();
            }

        }

        public void AddNodeToHeading(SPWeb web, string navigationUrl, String nodeTitle, SPQuickLaunchHeading heading)
        {
            var node = web.Navigation.GetNodeByUrl(navigationUrl);
            // The assertion states the precondition that the URL is not in the navigation yet; the
            // new node is then placed under the given standard heading.
            Contract.Assert(node == null, string.Format("Узел с url={0} уже существует в панели бытрого запуска", navigationUrl));
            node = new SPNavigationNode(nodeTitle, navigationUrl);
            web.AllowUnsafeUpdates = true;
            node = web.Navigation.AddToQuickLaunch(node, heading);
            web.AllowUnsafeUpdates = false;

        }

        public void AddNodeWithoutParent(SPWeb web, string navigationUrl, String nodeTitle)
        {
            web.AllowUnsafeUpdates = true;

            var node = new SPNavigationNode(nodeTitle, navigationUrl);
            var collection = web.Navigation.QuickLaunch;
            // The node goes at the end of the quick launch as a top-level entry with no heading.
            collection.AddAsLast(node);

            web.AllowUnsafeUpdates = false;
        }
    }
}
