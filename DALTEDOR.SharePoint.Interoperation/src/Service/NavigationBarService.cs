/*
 * Edits a web's top navigation bar and, for publishing webs, whether subsites appear in
 * navigation. Every lookup goes through FindNode, which matches titles exactly and searches
 * depth-first, so finding by title means the first match anywhere in the tree, not only among
 * top-level headings. The methods that change navigation switch AllowUnsafeUpdates on for the
 * change and set it back to false afterwards.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Navigation;
using DALTEDOR.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class NavigationBarService
    {
        public void DeleteNodeByTitle(SPWeb web, string title)
        {
            CheckHelper.CheckNull(web, "web");
            web.AllowUnsafeUpdates = true;
            DeleteNode(web.Navigation.TopNavigationBar, title);
            web.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Walks top-level nodes from last to first and searches each subtree; only the first match
        /// found is deleted. So of two nodes with the same title, the one under the later heading
        /// goes and the other stays.
        /// </summary>
        private void DeleteNode(SPNavigationNodeCollection nodes, string Title)
        {
            for (int index = nodes.Count - 1; index >= 0; --index)
            {
                SPNavigationNode foundNode = FindNode(Title, nodes[index]);
                if (foundNode != null)
                {
                    foundNode.Delete();
                    return;
                }
            }
        }

        public void CreateMenu(SPWeb web, string parentTitle, string parentURL, Dictionary<string, string> children)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(parentTitle, "parentName");
            CheckHelper.CheckNull(parentURL, "parentURL");

            web.AllowUnsafeUpdates = true;
            // When the web inherits its parent's top bar, that inheritance is turned off so the
            // new menu lands on this web's own bar.
            if ( web.Navigation.UseShared)
                web.Navigation.UseShared = false;

            SPNavigationNodeCollection topBarNodes = web.Navigation.TopNavigationBar;
            
            // The third argument false marks the URL as not external.
            SPNavigationNode parentNode = new SPNavigationNode(parentTitle, parentURL, false);
            // The heading goes to the end of the bar; a null children dictionary yields a heading
            // with no entries.
            topBarNodes.AddAsLast(parentNode);
            parentNode.IsVisible = true;
            
            SPNavigationNodeCollection childNodes = parentNode.Children;
            if (children != null)
            {
                foreach (var kvp in children)
                {
                    // An exception while adding one child is swallowed, so the remaining children
                    // are still added and no failure is reported.
                    try
                    {
                        SPNavigationNode childNode = new SPNavigationNode(kvp.Key, kvp.Value);
                        childNodes.AddAsLast(childNode);
                        childNode.Update();
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            parentNode.Update();
            web.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Attaches a new child at the end of the first node anywhere in the top bar whose title
        /// equals parentTitle; throws FileNotFoundException when no such node exists.
        /// </summary>
        public void AddChildNodeToParentNode(SPWeb web, string parentTitle, string childTitle, string childURL)
        {
            CheckHelper.CheckNull(parentTitle, "parentName");
            CheckHelper.CheckNull(childTitle, "childName");
            CheckHelper.CheckNull(childURL, "childURL");

            var topBarNodes = web.Navigation.TopNavigationBar;
            SPNavigationNode parentNode = null;

            web.AllowUnsafeUpdates = true;

            foreach (SPNavigationNode node in topBarNodes)
            {
                parentNode = FindNode(parentTitle, node);

                if (parentNode != null)
                {
                    break;
                }
            }

            if (parentNode == null)
                throw new FileNotFoundException(string.Format("Не найден родительский узел {0} для вставки дочернего узла {1}", parentTitle, childTitle));

            SPNavigationNode childNode = new SPNavigationNode(childTitle, childURL);
            parentNode.Children.AddAsLast(childNode);
            childNode.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// True when any node at any depth of the top bar has exactly this title; the string
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        public bool NodeExists(string Title, SPWeb web)
        {
            CheckHelper.CheckNull(Title, "name");
            CheckHelper.CheckNull(web, "web");

            var topBarNodes = web.Navigation.TopNavigationBar;
            SPNavigationNode parentNode = null;

            foreach (SPNavigationNode node in topBarNodes)
            {
                parentNode = FindNode(Title, node);

                if (parentNode != null)
                {
                    break;
                }
            }

            if (parentNode == null) return false;
            else return true;
        }

        /// <summary>
        /// Pre-order search: the node itself is tested before its children, and children are
        /// visited in collection order, so a heading wins over a child with the same title.
        /// </summary>
        private SPNavigationNode FindNode(string Title, SPNavigationNode node)
        {
            if (node.Title == Title) return node;
            else
            {
                foreach (SPNavigationNode child in node.Children)
                {
                    SPNavigationNode foundNode = FindNode(Title, child);

                    if (null != foundNode)
                        return foundNode;
                }
                return null;
            }
        }

        /// <summary>
        /// Copies a quick-launch link from another web into this web's top bar. The node titled
        /// ChildTitle is looked up in the quick launch of the web opened at ChildWebObjectURL, and
        /// a new node with the same title and URL is added under the ParentTitle node of this web's
        /// top bar.
        /// </summary>
        public void AddQuickLaunchNodeToParentNode(SPWeb web, string ParentTitle, string ChildTitle, string ChildWebObjectURL)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(ParentTitle, "ParentTitle");
            CheckHelper.CheckNull(ChildTitle, "ChildTitle");
            CheckHelper.CheckNull(ChildWebObjectURL, "ChildWebObjectURL");

            web.AllowUnsafeUpdates = true;
            // The opened web is disposed at the end of the using block; only its node's Url is
            // carried out of it.
            using (SPWeb childweb = web.Site.OpenWeb(ChildWebObjectURL))
            {
                //Получаем список узлов панели быстрого доступа
                var topBarNodes = childweb.Navigation.QuickLaunch;

                //Производим поиск требуемого узла.
                SPNavigationNode childNode = null;

                foreach (SPNavigationNode node in topBarNodes)
                {
                    childNode = FindNode(ChildTitle, node);

                    if (childNode != null)
                    {
                        break;
                    }
                }

                if (childNode == null)
                    throw new FileNotFoundException(string.Format("Не найден узел {0} на панели быстрого доступа", ChildTitle));

                //Получаем список узлов верхней панели навигации
                topBarNodes = web.Navigation.TopNavigationBar;

                //Производим поиск требуемого узла.
                SPNavigationNode parentNode = null;

                foreach (SPNavigationNode node in topBarNodes)
                {
                    parentNode = FindNode(ParentTitle, node);

                    if (parentNode != null)
                    {
                        break;
                    }
                }

                if (parentNode == null)
                    throw new FileNotFoundException(string.Format("Не найден родительский узел {0} для вставки дочернего узла {1}", ParentTitle, ChildTitle));

                // A new node is created rather than moving the found one, so the quick-launch
                // entry in the other web stays where it is.
                SPNavigationNode newChildNode = new SPNavigationNode(ChildTitle, childNode.Url);
                parentNode.Children.AddAsLast(newChildNode);
                newChildNode.Update();
                web.AllowUnsafeUpdates = false;
            }
        }

        /// <summary>
        /// Looks up the subsite by URL under this web and marks it to be shown in the publishing
        /// navigation, with true selecting global navigation; throws FileNotFoundException when no
        /// subsite is found.
        /// </summary>
        public void ShowNode(SPWeb web, string ServerRelativeWebURL)
        {
            web.AllowUnsafeUpdates = true;
            using (SPWeb subWeb = web.Webs[ServerRelativeWebURL])
            {

            if (subWeb == null) throw new FileNotFoundException(string.Format("The Web site at server relative path: {0} does not exists", ServerRelativeWebURL));

            Microsoft.SharePoint.Publishing.PublishingWeb publishingWeb = Microsoft.SharePoint.Publishing.PublishingWeb.GetPublishingWeb(web);
            publishingWeb.Navigation.IncludeInNavigation(true, subWeb.ID);
            }
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Mirror of ShowNode that excludes the subsite from the global publishing navigation.
        /// </summary>
        public void HideNode(SPWeb web, string ServerRelativeWebURL)
        {
            web.AllowUnsafeUpdates = true;

            using (SPWeb subWeb = web.Webs[ServerRelativeWebURL])
            {

            if (subWeb == null) throw new FileNotFoundException(string.Format("The Web site at server relative path: {0} does not exists", ServerRelativeWebURL));

            Microsoft.SharePoint.Publishing.PublishingWeb publishingWeb = Microsoft.SharePoint.Publishing.PublishingWeb.GetPublishingWeb(web);
            publishingWeb.Navigation.ExcludeFromNavigation(true, subWeb.ID);
            }
            web.AllowUnsafeUpdates = false;
        }
    }
}
