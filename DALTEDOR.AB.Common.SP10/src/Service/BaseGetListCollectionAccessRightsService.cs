/*
 * Exports the permissions of every list with its own role assignments in one SharePoint web to an
 * XML file. The public Process builds the root element and passes it to the web-level Process,
 * which opens the site and web and hands each such list to the list-level Process. That method
 * sends every role assignment to the assignment-level Process, which gets the sorted role names
 * from CreateAccessList and files the member under a user or a group element. The finished tree is
 * wrapped in an XDocument and saved under the console executable's directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint;
using System.IO;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    /// <summary>
    /// The saved XML nests as listAccessRightsCollection, then list (title, url, id), then
    /// groupList with group (name, id) and userList with user (name, login, id). Each principal
    /// holds one accessLevel element per role name.
    /// </summary>
    public class BaseGetListCollectionAccessRightsService : BaseSecurityService
    {
        #region Constants
        private const string ROOT_ELEMENT_NAME = "listAccessRightsCollection";
        private const string LIST_ELEMENT_NAME = "list";
        private const string GROUP_LIST_ELEMENT_NAME = "groupList";
        private const string USER_LIST_ELEMENT_NAME = "userList";
        private const string GROUP_ELEMENT_NAME = "group";
        private const string USER_ELEMENT_NAME = "user";
        private const string ACCESS_LEVEL_ELEMENT_NAME = "accessLevel";
        #endregion

        #region Methods
        /// <summary>
        /// The whole tree is built in memory before anything is written, so an exception while
        /// reading SharePoint leaves no new or partial file.
        /// </summary>
        public virtual void Process(string webUrl, string listAccessRightsInfoFileName)
        {
            CheckHelper.CheckNull(webUrl, "webUrl");
            CheckHelper.CheckNull(listAccessRightsInfoFileName, "listAccessRightsInfoFileName");

            XElement rootElement = new XElement(ROOT_ELEMENT_NAME);

            Process(webUrl, rootElement);

            XDocument doc = new XDocument();
            doc.Add(rootElement);

            // Path.Combine puts the name under the directory from
            // PathHelper.GetConsoleExecutablePath; if listAccessRightsInfoFileName is already an
            // absolute path, Path.Combine returns it unchanged and that directory is ignored.
            string FileName = Path.Combine(PathHelper.GetConsoleExecutablePath(), listAccessRightsInfoFileName);

            doc.Save(FileName);

        }
        #region Process(webUrl, listAccessRightsInfoFileRoot)
        /// <summary>
        /// The SPSite and SPWeb are created here and disposed by the using blocks, so the SPWeb and
        /// SPList objects passed further down are valid only during this call and must not be kept.
        /// </summary>
        protected virtual void Process(string webUrl, XElement listAccessRightsInfoFileRoot)
        {
            CheckHelper.CheckNull(webUrl, "webUrl");
            CheckHelper.CheckNull(listAccessRightsInfoFileRoot, "listAccessRightsInfoFileRoot");

            using (SPSite site = new SPSite(webUrl))
            {
                using (SPWeb web = site.OpenWeb())
                {
                    foreach (SPList list in web.Lists)
                    {
                        // Lists that still inherit permissions are skipped, so only lists with
                        // broken inheritance appear; a web where no list has unique role
                        // assignments yields an empty root element.
                        if (list.HasUniqueRoleAssignments)
                        {
                            Process(listAccessRightsInfoFileRoot, web, list);
                        }
                    }
                }
            }
        }
        #endregion

        #region Process(SPWeb web, listAccessRightsInfoFileRoot, SPList list)
        /// <summary>
        /// Builds one list element per call. The group and user containers are filled by the
        /// assignment-level Process first and are both always appended, even when empty, with
        /// groupList before userList.
        /// </summary>
        protected virtual void Process(XElement listAccessRightsInfoFileRoot, SPWeb web, SPList list)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(listAccessRightsInfoFileRoot, "listAccessRightsInfoFileRoot");

            XElement groupListElement = new XElement(GROUP_LIST_ELEMENT_NAME);
            XElement userListElement = new XElement(USER_LIST_ELEMENT_NAME);
            
            foreach (SPRoleAssignment roleAssignment in list.RoleAssignments)
            {
                Process(web, list, roleAssignment, groupListElement, userListElement);
            }
            
            // url is taken from the list's root folder, and id is the list's GUID.
            List<XAttribute> attrList = new List<XAttribute>()
            {
                new XAttribute("title"  , list.Title)
                , new XAttribute("url", list.RootFolder.Url)
                , new XAttribute("id" , list.ID)
            };

            XElement listElement = new XElement(LIST_ELEMENT_NAME, attrList.ToArray());

            listElement.Add(groupListElement);
            listElement.Add(userListElement);

            listAccessRightsInfoFileRoot.Add(listElement);

        }
        #endregion

        #region Process(web, list, roleAssignment, groupListElement, userListElement)
        /// <summary>
        /// A member is written only when CreateAccessList returns at least one role name, so an
        /// assignment whose only binding is the excluded role is dropped entirely.
        /// </summary>
        protected virtual void Process(SPWeb web, SPList list, SPRoleAssignment roleAssignment, XElement groupListElement, XElement userListElement)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(roleAssignment, "roleAssignment");
            CheckHelper.CheckNull(groupListElement, "groupListElement");
            CheckHelper.CheckNull(userListElement, "userListElement");

            List<XElement> accessList = CreateAccessList(roleAssignment);

            if (accessList.Count > 0)
            {
                SPPrincipal userOrGroup = roleAssignment.Member;

                // Membership is tested by the principal's Name, in web.AllUsers first, so a
                // principal found there is reported as a user and never as a group. A principal
                // matched by neither IsUserExists nor IsGroupExists is left out without notice.
                if (IsUserExists(web.AllUsers, userOrGroup.Name))
                {
                    AddUserElement(web, userListElement, accessList, userOrGroup);
                }
                else
                {
                    if (IsGroupExists(web.SiteGroups, userOrGroup.Name))
                    {
                        AddGroupElement(web, groupListElement, accessList, userOrGroup);
                    }
                }
            }
        }
        #endregion
        #region AddGroupElement(...)
        /// <summary>
        /// The group is fetched again from web.SiteGroups by the principal's LoginName, and its
        /// name and numeric id become attributes; the access-level elements are added as children
        /// after them.
        /// </summary>
        protected virtual void AddGroupElement(SPWeb web, XElement groupListElement, List<XElement> accessList, SPPrincipal userOrGroup)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(accessList, "accessList");
            CheckHelper.CheckNull(groupListElement, "groupListElement");
            CheckHelper.CheckNull(userOrGroup, "userOrGroup");

            SPGroup group = web.SiteGroups[userOrGroup.LoginName];

            List<XAttribute> attrList = new List<XAttribute>()
            {
                new XAttribute("name" , group.Name)
                , new XAttribute("id" , group.ID)
            };
            XElement groupElement = new XElement(GROUP_ELEMENT_NAME, attrList);

            groupElement.Add(accessList);

            groupListElement.Add(groupElement);
        }
        #endregion
        #region AddUserElement(...)
        /// <summary>
        /// Follows the same pattern as AddGroupElement, but the SPUser comes from web.AllUsers by
        /// LoginName and also gets a login attribute.
        /// </summary>
        protected virtual void AddUserElement(SPWeb web, XElement userListElement, List<XElement> accessList, SPPrincipal userOrGroup)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(accessList, "accessList");
            CheckHelper.CheckNull(userListElement, "userListElement");
            CheckHelper.CheckNull(userOrGroup, "userOrGroup");

            SPUser user = web.AllUsers[userOrGroup.LoginName];

            List<XAttribute> attrList = new List<XAttribute>()
            {
                new XAttribute("name" , user.Name)
                , new XAttribute("login" , user.LoginName)
                , new XAttribute("id" , user.ID)
            };
            XElement userElement = new XElement(USER_ELEMENT_NAME, attrList);

            userElement.Add(accessList);

            userListElement.Add(userElement);
        }
        #endregion

        #region CreateAccessList(roleAssignment)
        /// <summary>
        /// Returns one accessLevel element per role definition bound to the assignment, ordered by
        /// name; an assignment with no bindings returns an empty list.
        /// </summary>
        protected virtual List<XElement> CreateAccessList(SPRoleAssignment roleAssignment)
        {
            CheckHelper.CheckNull(roleAssignment, "roleAssignment");

            List<XElement> result = new List<XElement>();

            // список доступов
            SPRoleDefinitionBindingCollection bindingCollection = roleAssignment.RoleDefinitionBindings;
            // Нужно сортировать доступы потому что только в списке не видимым от случайного изменения
            // доступы сортируются по имени, а в списке работающие доступы сортируются по приоретету, что
            // не очень удобно.

            // результат - список элементов определяющих доступа к списку по имени (естественно сортированый)
            List<SPRoleDefinition> definitionList = bindingCollection.Cast<SPRoleDefinition>().ToList();
            // Passes repeat until one pass makes no swap. For Read, Contribute, Design, the first
            // pass swaps Read with Contribute and then Read with Design, giving Contribute,
            // Design, Read; the second pass swaps nothing and ends the loop. String.Compare here
            // uses the current culture, so the order can differ between cultures.
            bool sortContinue = true;
            // метод пузырьковой сортировки (true - если не конец)
            while (sortContinue)
            {
                sortContinue = false;
                // идем по списку пока есть элементы
                for (int i = 0; i < definitionList.Count; ++i)
                {
                    // если это не последний элемент
                    if (i != (definitionList.Count - 1))
                    {
                        // и его имя больше имени следующего, то меняем их местами и запускаем сначала
                        if (String.Compare(definitionList[i].Name, definitionList[i + 1].Name) > 0)
                        {
                            SPRoleDefinition pom = definitionList[i];
                            // меняем их местами
                            definitionList[i] = definitionList[i + 1];
                            definitionList[i + 1] = pom;
                            // отмечаем что сортировку нужно запустить еще раз,
                            // так как мы не знаем все ли элементы отсортированы
                            sortContinue = true;
                        }
                    }
                }
            }

            // заполняем список доступов правильно отсортированный
            foreach (SPRoleDefinition roleDefinition in definitionList)
            {
                // Uses an exact, case-sensitive comparison against this one role name. That role
                // is left out of the output, and a name with any other spelling or casing is kept.
                if (roleDefinition.Name != "Ограниченный доступ")
                {
                    result.Add(new XElement(ACCESS_LEVEL_ELEMENT_NAME, roleDefinition.Name));
                }
            }

            return result;
        }
        #endregion
        #endregion
    }
}
