/*
 * Runs the base Apply under elevated privileges. Apply keeps only the caller's web URL and reopens
 * that web through a new SPSite inside the elevated delegate. It maps the securable object to its
 * counterpart in that web by ID, runs base Apply against it and then calls Update on it. Both the
 * site and the web are disposed when the delegate ends.
 */
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Обеспечивает управление Property Scopes с применением метода RunWithElevatedPrivileges.
    /// Рекомендуется использовать данный класс для обработки событий, т.к. это обеспечивает работу с повышенными привилегиями
    /// </summary>
    public class ElevatedPrivilegesSecurityManager : BaseSecurityManager
    {
        protected override void Apply(SPSecurableObject securableObject, SecurityPermissions permissions, SPWeb web)
        {
            // Only the URL crosses into the elevated delegate, so every object changed there
            // belongs to the reopened web.
            var webUrl = web.Url;
            SPSecurity.RunWithElevatedPrivileges(delegate
            {
                using (SPSite site = new SPSite(webUrl))
                {
                    using (SPWeb elevatedWeb = site.OpenWeb())
                    {
                        //Объект, в котором надо поменять свойства (наследования, уникальности)
                        var newObject = GetNewSecurableObject(securableObject, elevatedWeb);

                        elevatedWeb.AllowUnsafeUpdates = true;
                        base.Apply(newObject, permissions, elevatedWeb);
                        UpdatePermission(newObject);
                        elevatedWeb.AllowUnsafeUpdates = false;
                    }
                }
            });
        }

        /// <summary>
        /// Exactly one branch matches for the three types GetNewSecurableObject can return.
        /// </summary>
        private void UpdatePermission(SPSecurableObject newObject)
        {
            if (newObject is SPWeb)
            {
                var web = newObject as SPWeb;
                web.Update();
            }
            if (newObject is SPList)
            {
                var list = newObject as SPList;
                list.Update();
            }
            if (newObject is SPListItem)
            {
                var item = newObject as SPListItem;
                item.Update();
            }
        }

        /// <summary>
        /// A web maps to the reopened web itself, a list by its ID, and a list item by its parent
        /// list's ID and its own ID; folders arrive here as their list item. Any other type throws,
        /// with the original object stored under "SecurableObject" in the exception data.
        /// </summary>
        private SPSecurableObject GetNewSecurableObject(SPSecurableObject oldObject, SPWeb newWeb)
        {
            SPSecurableObject item = null;
            if (oldObject is SPWeb) item = newWeb;
            if (oldObject is SPList)
            {
                var list = oldObject as SPList;
                item = newWeb.Lists[list.ID];
            }
            if (oldObject is SPListItem)
            {
                var impItem = oldObject as SPListItem;
                var list = newWeb.Lists[impItem.ParentList.ID];
                item = list.GetItemById(impItem.ID);
            }
            if (item == null)
            {
                var exception = new ApplicationException("SecurableObject имеет не поддерживаемый тип: " + oldObject.GetType());
                exception.Data.Add("SecurableObject", oldObject);
                throw exception;
            }
            return item;
        }
    }
}
