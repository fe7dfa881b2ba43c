/*
 * Finds, checks, creates and renames SharePoint lists relative to a given web, and fetches list
 * items by ID. Lookups by relative path go through GetByRelativeUrl, which joins the web's
 * server-relative URL with the path and resolves the absolute URL through GetList. IsExist wraps
 * that call and turns any exception into false. Create and Rename first probe "Lists/" + name and
 * fall back to the bare name, so both handle lists under Lists/ and lists at the web root.
 * CreateWithDisplayName runs Create and then Rename, because renaming needs the list to exist.
 */
using System.Collections.Generic;
using System.Web;
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.AB.Common.Util;
namespace  DALTEDOR.AB.Common.SP10.Service
{
    public class BaseListService
    {
    
        public virtual SPList GetByRelativeUrl(SPWeb web, string relativeUrl)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            // e.g. web "/sites/a" and path "Lists/Tasks" give "/sites/a/Lists/Tasks", which is
            // then made absolute for GetList.
            string url = SPUtility.ConcatUrls(web.ServerRelativeUrl, relativeUrl);
            string fullUrl = web.Site.MakeFullUrl(url);
            return web.GetList(fullUrl);
        }
        public virtual string GetDefaultViewUrlByRelativeUrl(SPWeb web, string relativeUrl)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            SPList list = GetByRelativeUrl(web, relativeUrl);
            string result = list.DefaultViewUrl;
            return web.Site.MakeFullUrl(result);
        }
        public virtual SPList GetFromUrl(SPWeb web)
        {
            CheckHelper.CheckNull(web, "web");
            // The list ID is read from the current HTTP request's query string, so this only works
            // inside a web request.
            string listId = HttpContext.Current.Request.QueryString["ListId"];
            // The literal text "null" counts as missing; a present but malformed ID makes the Guid
            // constructor throw FormatException.
            if (String.IsNullOrEmpty(listId) || listId == "null")
                throw new ApplicationException("Не указан ID списка для экспорта");
            return web.Lists[new Guid(listId)];
        }
        public virtual SPListItem GetItem(SPWeb web, string listId, string itemId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listId, "listId");
            CheckHelper.CheckNull(itemId, "itemId");
            Guid listGuid = new Guid(listId);
            SPList list = web.Lists[listGuid];
            return GetItem(list, itemId);   
        }
        public virtual SPListItem GetItem(SPList list, string itemId)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(itemId, "itemId");
            // Convert.ToInt32 throws FormatException on non-numeric text such as "abc".
            int id = Convert.ToInt32(itemId);
            return list.GetItemById(id);
        }
        public virtual bool IsExist(SPWeb web, string relativeUrl)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(relativeUrl, "relativeUrl");
            bool result = false;
            try
            {
                SPList List = GetByRelativeUrl(web, relativeUrl);
                if (List != null)
                {
                    result = true;
                }
            }
            catch
            { }
            // Any failure, including a missing list, was swallowed above, so the method reports
            // false instead of throwing.
            return result;
        }
        
      
        public virtual void CreateWithDisplayName(SPWeb web, string name, string displayName, SPListTemplateType listTemplateType, bool isOnQuickLaunch)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(name, "name");
            CheckHelper.CheckNull(displayName, "displayName");
            CheckHelper.CheckNull(listTemplateType, "listTemplateType");
            CheckHelper.CheckNull(isOnQuickLaunch, "isOnQuickLaunch");
            Create(web, name, listTemplateType, isOnQuickLaunch);
            Rename(web, name, displayName);
        }
        public virtual void Rename(SPWeb web, string name, string displayName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(name, "name");
            CheckHelper.CheckNull(displayName, "displayName");
            string listRelativeUrl = "Lists/" + name;
            // The Lists/ path is preferred; the bare name is used only when the list exists there
            // and not under Lists/.
            if (!IsExist(web, listRelativeUrl) && IsExist(web, name))
                listRelativeUrl = name;
            if (IsExist(web, listRelativeUrl))
            {
                SPList List = GetByRelativeUrl(web, listRelativeUrl);
                List.Title = displayName;
                List.Update();
            }
        }
        public virtual void Create(SPWeb web, string name, SPListTemplateType listTemplateType, bool isOnQuickLaunch)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(name, "name");
            CheckHelper.CheckNull(listTemplateType, "listTemplateType");
            CheckHelper.CheckNull(isOnQuickLaunch, "isOnQuickLaunch");
            string listRelativeUrl = "Lists/" + name;
            if (!IsExist(web, listRelativeUrl) && IsExist(web, name))
                listRelativeUrl = name;
            if (!IsExist(web, listRelativeUrl))
            {
                // The list is added with an empty description. Its root folder URL is then read
                // back, so the lookup below uses the location the new list actually got rather
                // than the guessed path.
                Guid listId = web.Lists.Add(name, string.Empty, listTemplateType);
                web.Update();                
                listRelativeUrl = web.Lists[listId].RootFolder.Url;
            }
            SPList List = GetByRelativeUrl(web, listRelativeUrl);
            if (List != null)
            {
                // This runs for existing and newly created lists alike, so the quick-launch
                // setting is applied on every call.
                List.OnQuickLaunch = isOnQuickLaunch;
                List.Update();
            }
        }
          
       
    }
}
