/*
 * Manages site lists addressed by internal name, meaning the last segment of the list URL: it
 * gets, checks, creates, renames and deletes lists and changes their settings. IsLibrary decides
 * how an internal name becomes a relative URL, which the base class GetByRelativeUrl and IsExist
 * then resolve. Creation only adds a list when it is missing, but it applies the quick-launch
 * setting and any display name every time. Most settings pass through UpdateList, which turns on
 * AllowUnsafeUpdates, applies the change, saves the list and turns the flag off again. A few
 * setters look up the list by title instead of by internal name.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Service;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Списки сайта по внутреннему имени (последней части адреса): получение, создание, переименование,
    /// удаление и настройки. Библиотеки лежат в корне сайта, остальные списки - в папке Lists.
    /// </summary>
    public class ListService : BaseListService
    {
        /// <summary>
        /// Признак того, что список - библиотека документов (адрес без папки Lists)
        /// </summary>
        public bool IsLibrary { get; set; }

        public virtual string GetRelativeUrl(string internalName)
        {
            // For example, "Orders" gives "Lists/Orders" for an ordinary list and "Orders" for a
            // library.
            return IsLibrary ? internalName : "Lists/" + internalName;
        }

        public virtual SPList GetByInternalName(SPWeb web, string internalName)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(internalName, "internalName");
            return GetByRelativeUrl(web, GetRelativeUrl(internalName));
        }

        /// <summary>
        /// Same as GetByInternalName; the URL form depends on IsLibrary.
        /// </summary>
        public virtual SPList GetList(SPWeb web, string internalName)
        {
            return GetByInternalName(web, internalName);
        }

        public virtual SPList Get(SPWeb web, Guid listId)
        {
            CheckHelper.CheckNull(web, "web");
            return web.Lists[listId];
        }

        public virtual SPList Get(SPWeb web, string listId)
        {
            // The string must be in a form that the Guid constructor accepts, otherwise it throws.
            return Get(web, new Guid(listId));
        }

        public virtual string GetInternalName(SPWeb web, SPList list)
        {
            CheckHelper.CheckNull(list, "list");
            string url = list.RootFolder.Url;
            // The name is taken from the root folder URL. For example, "Lists/Orders" gives
            // "Orders"; a URL with no slash is returned whole, since LastIndexOf gives -1.
            return url.Substring(url.LastIndexOf('/') + 1);
        }

        public virtual bool IsExistByInternalName(SPWeb web, string internalName)
        {
            CheckHelper.CheckNull(internalName, "internalName");
            return IsExist(web, GetRelativeUrl(internalName));
        }

        public virtual string GetUrlByPageType(SPList list, PAGETYPE pageType)
        {
            CheckHelper.CheckNull(list, "list");
            // Dialog page types map to the same form URLs as their non-dialog forms; every other
            // page type gets the default view URL.
            switch (pageType)
            {
                case PAGETYPE.PAGE_DISPLAYFORM:
                case PAGETYPE.PAGE_DISPLAYFORMDIALOG:
                    return list.DefaultDisplayFormUrl;
                case PAGETYPE.PAGE_EDITFORM:
                case PAGETYPE.PAGE_EDITFORMDIALOG:
                    return list.DefaultEditFormUrl;
                case PAGETYPE.PAGE_NEWFORM:
                case PAGETYPE.PAGE_NEWFORMDIALOG:
                    return list.DefaultNewFormUrl;
                default:
                    return list.DefaultViewUrl;
            }
        }

        public override void Create(SPWeb web, string name, SPListTemplateType listTemplateType, bool isOnQuickLaunch)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(name, "name");
            if (!IsExistByInternalName(web, name))
            {
                // The name becomes both the URL segment and the initial title; it is added only
                // when no list exists at that URL.
                web.Lists.Add(name, string.Empty, listTemplateType);
                web.Update();
            }
            // This runs whether or not the list was just created, so an existing list also gets
            // the requested quick-launch setting.
            SetOnQuickLaunch(web, name, isOnQuickLaunch);
        }

        public virtual void CreateWithDisplayName(SPWeb web, string name, string displayName, string listTemplateName, bool isOnQuickLaunch)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(name, "name");
            CheckHelper.CheckNull(listTemplateName, "listTemplateName");
            if (!IsExistByInternalName(web, name))
            {
                // The template is looked up by its name in the web's template collection.
                SPListTemplate template = web.ListTemplates[listTemplateName];
                web.Lists.Add(name, string.Empty, template);
                web.Update();
            }
            SetOnQuickLaunch(web, name, isOnQuickLaunch);
            // The display title is set after creation, so the URL keeps the internal name while
            // the title shown can be different.
            Rename(web, name, displayName);
        }

        private void SetOnQuickLaunch(SPWeb web, string name, bool isOnQuickLaunch)
        {
            SPList list = GetByInternalName(web, name);
            list.OnQuickLaunch = isOnQuickLaunch;
            list.Update();
        }

        public override void Rename(SPWeb web, string name, string displayName)
        {
            CheckHelper.CheckNull(displayName, "displayName");
            UpdateList(web, name, list => list.Title = displayName);
        }

        public virtual void DeleteByInternalName(SPWeb web, string internalName)
        {
            CheckHelper.CheckNull(web, "web");
            // Nothing happens when there is no list at that internal name.
            if (!IsExistByInternalName(web, internalName)) return;
            web.AllowUnsafeUpdates = true;
            GetByInternalName(web, internalName).Delete();
            web.AllowUnsafeUpdates = false;
        }

        private void UpdateList(SPWeb web, string internalName, Action<SPList> action)
        {
            UpdateList(web, GetByInternalName(web, internalName), action);
        }

        /// <summary>
        /// AllowUnsafeUpdates is on only while the action runs and the list is saved, and it is set
        /// back to false afterwards.
        /// </summary>
        private static void UpdateList(SPWeb web, SPList list, Action<SPList> action)
        {
            web.AllowUnsafeUpdates = true;
            action(list);
            list.Update();
            web.AllowUnsafeUpdates = false;
        }

        public virtual void SetDescription(SPWeb web, string internalName, string description)
        {
            UpdateList(web, internalName, list => list.Description = description);
        }

        public virtual void SetHidden(SPWeb web, string internalName, bool isHidden)
        {
            UpdateList(web, internalName, list => list.Hidden = isHidden);
        }

        public virtual void SetVersioning(SPWeb web, string internalName, bool isVersioningEnabled)
        {
            UpdateList(web, internalName, list => list.EnableVersioning = isVersioningEnabled);
        }

        public virtual void SetMaxVersionsCount(SPWeb web, string internalName, int maxVersionsCount)
        {
            UpdateList(web, internalName, list => list.MajorVersionLimit = maxVersionsCount);
        }

        public virtual void SetFolderCreation(SPWeb web, string internalName, bool enableFolderCreation)
        {
            UpdateList(web, internalName, list => list.EnableFolderCreation = enableFolderCreation);
        }

        public virtual void SetReadSecurity(SPWeb web, string internalName, ListReadSecurity readSecurity)
        {
            UpdateList(web, internalName, list => list.ReadSecurity = (int)readSecurity);
        }

        public virtual void SetWriteSecurity(SPWeb web, string internalName, ListWriteSecurity writeSecurity)
        {
            UpdateList(web, internalName, list => list.WriteSecurity = (int)writeSecurity);
        }

        public virtual void SetValidationFormula(SPWeb web, string internalName, string formula, string message)
        {
            UpdateList(web, internalName, list =>
            {
                list.ValidationFormula = formula;
                list.ValidationMessage = message;
            });
        }

        public virtual void EnableAssignToEmail(SPWeb web, string internalName)
        {
            UpdateList(web, internalName, list => list.EnableAssignToEmail = true);
        }

        public virtual void SetDialogMode(SPWeb web, string internalName, bool openInDialogForm)
        {
            // The value is inverted: opening forms in a dialog means NavigateForFormsPages is
            // false.
            UpdateList(web, internalName, list => list.NavigateForFormsPages = !openInDialogForm);
        }

        public virtual void SetGridEditing(SPWeb web, string listTitle, bool disableGridEditing)
        {
            // This setter and the next two look up the list by title through web.Lists, not by
            // internal name.
            UpdateList(web, web.Lists[listTitle], list => list.DisableGridEditing = disableGridEditing);
        }

        public virtual void SetModerationStatusAndUpdate(SPWeb web, string listTitle, bool enableModeration)
        {
            UpdateList(web, web.Lists[listTitle], list => list.EnableModeration = enableModeration);
        }

        public virtual void SetNavigateForFormsPages(SPWeb web, string listTitle, bool navigateForFormsPages)
        {
            UpdateList(web, web.Lists[listTitle], list => list.NavigateForFormsPages = navigateForFormsPages);
        }

        public virtual void AddEventReceiver(SPWeb web, string internalName, SPEventReceiverType receiverType, string assemblyFullName, string classFullName)
        {
            UpdateList(web, internalName, list =>
            {
                // The receiver is added only when no receiver with the same type, assembly and
                // class is already registered, so repeated calls do not register it twice.
                if (!FindEventReceivers(list, receiverType, assemblyFullName, classFullName).Any())
                    list.EventReceivers.Add(receiverType, assemblyFullName, classFullName);
            });
        }

        public virtual void DeleteEventReceiver(SPWeb web, string internalName, SPEventReceiverType receiverType, string assemblyFullName, string classFullName)
        {
            UpdateList(web, internalName, list =>
            {
                // The matches are copied to an array before deletion, so the receiver collection
                // is not changed while it is still being enumerated.
                foreach (SPEventReceiverDefinition receiver in FindEventReceivers(list, receiverType, assemblyFullName, classFullName).ToArray())
                    receiver.Delete();
            });
        }

        private static System.Collections.Generic.IEnumerable<SPEventReceiverDefinition> FindEventReceivers(SPList list, SPEventReceiverType receiverType, string assemblyFullName, string classFullName)
        {
            return list.EventReceivers.Cast<SPEventReceiverDefinition>()
                .Where(r => r.Type == receiverType && r.Assembly == assemblyFullName && r.Class == classFullName);
        }
    }
}
