/*
 * Creates, edits and deletes site and list content types by name and manages the order of types on
 * a list's New button. Each write is wrapped in AllowUnsafeUpdates on the web, set true just
 * before it and false after. Site types are read from web.ContentTypes, while AddContentTypeToList
 * and GetContentTypeByName use AvailableContentTypes, which also includes types inherited from
 * parent sites. Lookups that find nothing mostly return quietly, but the form-template and
 * form-URL setters use the lookup result unchecked, so their names must exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    /// <summary>
    /// Stateless; each call works only on the web and list passed in.
    /// </summary>
    public class ContentTypeService
    {
        /// <summary>
        /// Создать новый тип списка обращений со стандартной формой
        /// </summary>
        /// <param name="web">конетейнер сайта</param>
        /// <param name="contentTypeName">имя типа списка обращений</param>
        /// <param name="parentContentType">тип родительский</param>
        public SPContentType CreateContentType(SPWeb web, String contentTypeName, SPContentType parentContentType, String groupName)
        {
            //создаем инстанс типа списка обращений
            SPContentType SDCappealContentType = new SPContentType(parentContentType, web.ContentTypes, contentTypeName);

            //задаем настойки типу
            SDCappealContentType.Group = groupName;

            //добавляем тип в корневую папку
            web.AllowUnsafeUpdates = true;
            // After the type joins the site's collection, Update saves the settings such as Group
            // on the registered type.
            web.ContentTypes.Add(SDCappealContentType);
            SDCappealContentType.Update();
            web.AllowUnsafeUpdates = false;

            // The returned object is the registered instance, so later edits to it need their own
            // Update.
            return SDCappealContentType;
        }

        /// <summary>
        /// Создать новый тип списка обращений со стандартной формой
        /// </summary>
        /// <param name="web">конетейнер сайта</param>
        /// <param name="contentTypeID">id типа списка обращений</param>
        /// <param name="contentTypeName">имя типа списка обращений</param>
        public SPContentType CreateContentType(SPWeb web, SPContentTypeId contentTypeId, String contentTypeName, String groupName)
        {
            //создаем инстанс типа списка обращений
            SPContentType SDCappealContentType = new SPContentType(contentTypeId, web.ContentTypes, contentTypeName);

            //задаем настойки типу
            SDCappealContentType.Group = groupName;

            //добавляем тип в корневую папку
            web.AllowUnsafeUpdates = true;
            // Same steps as the overload above, but the new type takes an explicit ID instead of
            // deriving one from a parent type.
            web.ContentTypes.Add(SDCappealContentType);
            SDCappealContentType.Update();
            web.AllowUnsafeUpdates = false;

            return SDCappealContentType;
        }

        public void AddFieldToContentType(SPWeb web, String contentTypeName, SPField[] fields)
        {
            // An unknown content type name makes the method return with nothing changed.
            SPContentType contentType = web.ContentTypes[contentTypeName];

            if (contentType == null)
                return;

            for (int i = 0; i < fields.Length; i++)
            {
                // The check uses each field's Title, so a field already on the type under that
                // title is not linked a second time.
                if (contentType.Fields.ContainsField(fields[i].Title))
                    continue;

                SPFieldLink flDocumentNumber = new SPFieldLink(fields[i]);
                contentType.FieldLinks.Add(flDocumentNumber);
            }

            web.AllowUnsafeUpdates = true;
            // All new links are saved in one Update after the loop; passing true also pushes them
            // to content types and lists that inherit from this one.
            contentType.Update(true);
            web.AllowUnsafeUpdates = false;
        }

        private void AddContentTypeToList(SPWeb web, SPList list, string contentTypeName)
        {
            // Throws when the name is not available to the web; called from AddContentTypesToList,
            // this stops the loop at the first unknown name after earlier names were already
            // added.
            if (web.AvailableContentTypes[contentTypeName] == null)
                throw new ApplicationException(String.Format("Тип контента {0} отсутствует на сайте", contentTypeName));
            SPContentType contentType = web.AvailableContentTypes[contentTypeName];
            web.AllowUnsafeUpdates = true;
            list.ContentTypes.Add(contentType);
            web.AllowUnsafeUpdates = false;
        }

        public void AddContentTypesToList(SPWeb web, SPList list, string[] contentTypeNames)
        {
            // Content types are enabled on the list before any are added; the flag is saved by the
            // single list Update after the loop.
            list.ContentTypesEnabled = true;
            for (int i = 0; i < contentTypeNames.Length; i++)
            {
                AddContentTypeToList(web, list, contentTypeNames[i]);
            }
            web.AllowUnsafeUpdates = true;
            list.Update();
            web.AllowUnsafeUpdates = false;
        }

        public void DeleteContentTypes(SPWeb web, SPList list, string[] contentTypeNames)
        {
            web.AllowUnsafeUpdates = true;
            for (int i = 0; i < contentTypeNames.Length; i++)
            {
                // Names not found on the list are skipped without error, and one Update after the
                // loop saves all deletions.
                SPContentType type = list.ContentTypes[contentTypeNames[i]];
                if (type != null)
                    list.ContentTypes.Delete(type.Id);
            }
            list.Update();
            web.AllowUnsafeUpdates = false;
        }

        public void DeleteContentType(SPWeb web, string contentTypeName)
        {
            // Every site content type with that exact name is deleted; ToArray takes a snapshot so
            // that deleting does not alter the collection while it is being read.
            SPContentType[] types = web.ContentTypes.Cast<SPContentType>().Where(contentType => contentType.Name == contentTypeName).ToArray();
            web.AllowUnsafeUpdates = true;
            if (types != null)
            {
                for (int i = 0; i < types.Length; i++)
                {
                    types[i].Delete();
                }
            } 
            web.AllowUnsafeUpdates = false;
        }

        public void DeleteFieldIfExists(SPWeb web, String contentTypeName, String fieldName)
        {
            // Returns silently when the content type is missing, and does nothing when the field
            // is not on it.
            var schemaType = web.ContentTypes[contentTypeName];
            if (schemaType == null)
                return;
           
            web.AllowUnsafeUpdates = true;
            if (schemaType.Fields.ContainsField(fieldName))
            {
                var field = schemaType.Fields[fieldName];
                // The link is deleted by the resolved field's InternalName, whatever form
                // fieldName was given in; Update(true) then removes it from inheriting types too.
                schemaType.FieldLinks.Delete(field.InternalName);
                schemaType.Update(true);
            }
            web.AllowUnsafeUpdates = false;
        }

        public void ChangeDisplayFormTemplateName(SPWeb web, String contentTypeName, String formTemplateName)
        {
            // The result is used without a null check, so contentTypeName must match a site
            // content type; Update(true) carries the new template name to child types.
            var contentType = web.ContentTypes[contentTypeName];

            web.AllowUnsafeUpdates = true;
            contentType.DisplayFormTemplateName = formTemplateName;
            contentType.Update(true);
            web.AllowUnsafeUpdates = false;
        }

        public void ChangeEditFormTemplateName(SPWeb web, String contentTypeName, String formTemplateName)
        {
            var contentType = web.ContentTypes[contentTypeName];

            web.AllowUnsafeUpdates = true;
            contentType.EditFormTemplateName = formTemplateName;
            contentType.Update(true);
            web.AllowUnsafeUpdates = false;
        }

        public void ChangeNewFormTemplateName(SPWeb web, String contentTypeName, String formTemplateName)
        {
            var contentType = web.ContentTypes[contentTypeName];

            web.AllowUnsafeUpdates = true;
            contentType.NewFormTemplateName = formTemplateName;
            contentType.Update(true);
            web.AllowUnsafeUpdates = false;
        }

        public SPContentType GetContentTypeByName(SPWeb web, String contentTypeName)
        {
            // Returns null when the name is absent; types from parent sites are found too.
            return web.AvailableContentTypes[contentTypeName];
        }

        public void SetDefaultContentType(SPWeb web, SPList list, String contentTypeName)
        {
            // Removing the type first keeps it from appearing twice after the insert at the front:
            // order [A, B] with B made default becomes [A], then [B, A].
            DeleteContentTypeFromNewButton(web, list, contentTypeName); //удаляем прежде чем добавим в очередь приоритета. тип не будет дублирован
            web.AllowUnsafeUpdates = true;
            var rf = list.RootFolder;
            var order = rf.ContentTypeOrder;
            // The type must exist on the list; putting it at index 0 makes it the first New button
            // entry, the default.
            order.Insert(0, list.ContentTypes[contentTypeName]);
            // Assigning UniqueContentTypeOrder and updating the root folder is what saves the
            // order; editing the list read from ContentTypeOrder alone changes nothing.
            rf.UniqueContentTypeOrder = order;
            rf.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Удаление типа контента из кнопки "Создать" списка
        /// </summary>
        /// <param name="web">текущий веб</param>
        /// <param name="list">список</param>
        /// <param name="contentTypeName">имя типа контента</param>
        public void DeleteContentTypeFromNewButton(SPWeb web, SPList list, String contentTypeName)
        {
            web.AllowUnsafeUpdates = true;
            var rf = list.RootFolder;
            var order = rf.ContentTypeOrder;
            // Only the first entry with that name is removed; break leaves the loop right after
            // Remove, before the enumerator moves on.
            foreach (var ct in order) {
                if (ct.Name == contentTypeName) {
                    order.Remove(ct);
                    break;
                }
            }
            // The resulting list is saved as the folder's unique order even when no entry matched.
            rf.UniqueContentTypeOrder = order;
            rf.Update();
            web.AllowUnsafeUpdates = false;
        }

        public void ChangeContentTypeDisplayFormUrl(SPWeb web, String contentTypeName, String formUrl)
        {
            var contentType = web.ContentTypes[contentTypeName];

            web.AllowUnsafeUpdates = true;
            // Same pattern as the template setters: the name must exist and Update(true) carries
            // the URL to child types.
            contentType.DisplayFormUrl = formUrl;
            contentType.Update(true);
            web.AllowUnsafeUpdates = false;
        }

        public void ChangeContentTypeEditFormUrl(SPWeb web, String contentTypeName, String formUrl)
        {
            var contentType = web.ContentTypes[contentTypeName];

            web.AllowUnsafeUpdates = true;
            contentType.EditFormUrl = formUrl;
            contentType.Update(true);
            web.AllowUnsafeUpdates = false;
        }

        public void ChangeContentTypeNewFormUrl(SPWeb web, String contentTypeName, String formUrl)
        {
            var contentType = web.ContentTypes[contentTypeName];

            web.AllowUnsafeUpdates = true;
            contentType.NewFormUrl = formUrl;
            contentType.Update(true);
            web.AllowUnsafeUpdates = false;
        }
    }
}
