/*
 * Holds the event-receiver logic for the office documents list. It moves an uploaded file into the
 * folder recorded on its entity under a name built from the item ID, and fills in a document
 * number from a counter-based template. It also builds a title from the number and the
 * registration date, and keeps "ConnectDocs" lookups mirrored between linked documents. Every
 * public method takes the event's SPItemEventProperties and works through the injected repository
 * factory, which must be set before any call. SetDocumentTitle acts only on a DocNumber that is
 * already present, so a generated number reaches the title only if SetDocumentNumbers runs first
 * on the same event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Logging;
using DALTEDOR.OfficeDocuments.Repository;
using System.Text.RegularExpressions;
using Microsoft.Practices.Unity;
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.OfficeDocuments.BL.Receivers
{
    public class DocumentReceivers
    {
        [Dependency]
        public DALTEDOROfficeDocumentsRepositoryFactory RepositoryFactory { get; set; }

        [Dependency]
        public ILog Log { get; set; }

        public void MoveFileTo(SPItemEventProperties properties)
        {
            var item = properties.ListItem;
            var file = properties.Web.GetFile(item.Url);

            OfficeDocumentsOffice_documentsEntity doc =
                RepositoryFactory.OfficeDocumentsModule.Office_documentsRepository.GetEntity(properties.Web, properties);

            // Null or "/" means the list root; otherwise the leading slash is dropped and a
            // trailing one added, e.g. "/Contracts/Signed" becomes "Contracts/Signed/".
            string folderPath = (doc.FolderPath != null && doc.FolderPath.ToString() != "/")
                ? doc.FolderPath.ToString().Substring(1) + "/"
                : string.Empty;

            // With root folder "Docs", folder path "Contracts/" and item ID 15, the target is
            // "Docs/Contracts/15_.000", so the stored file name carries only the item ID.
            String destPath = properties.List.RootFolder.Url + "/" + folderPath + item.ID.ToString() + "_.000";

            file.MoveTo(destPath);
        }

        /// <summary>
        /// Устанавливаем нумерацию
        /// </summary>
        /// <param name="properties"></param>
        public void SetDocumentNumbers(SPItemEventProperties properties)
        {
            // Numbers only items without a DocNumber, so a number that was already given or typed
            // in is never replaced.
            if (String.IsNullOrEmpty(Convert.ToString(properties.AfterProperties["DocNumber"])))
            {
                //Название шаблона, по которому будем вычислять номер
                string contentTypeName = Convert.ToString(properties.AfterProperties["ContentType"]);

                OfficeDocumentsNumeration_templatesEntity[] templates =
                    RepositoryFactory.OfficeDocumentsModule.Numeration_templatesRepository.GetAllEntities(properties.Web, false);

                // The template whose Title equals the content type name is used; with duplicates
                // the first one returned wins.
                OfficeDocumentsNumeration_templatesEntity template = templates.FirstOrDefault(i => i.Title == contentTypeName);

                if (template == null)
                {
                    Log.Info("Не найден элемент " + contentTypeName + "в списке шаблонов автонумерации", "");
                }
                else
                {
                    // Takes the name inside the first {{...}} placeholder; the lazy match makes
                    // "{{A}}-{{B}}" yield "A".
                    string match = Regex.Match(template.Template, "{{(.*?)}}").Groups[1].Value;

                    //Получим все счетчики из списка счетчиков
                    OfficeDocumentsCountersEntity[] counters =
                        RepositoryFactory.OfficeDocumentsModule.CountersRepository.GetAllEntities(properties.Web, false);

                    // The counter is found by the placeholder name, so counter titles must equal
                    // the names used in templates.
                    OfficeDocumentsCountersEntity counter = counters.FirstOrDefault(i => i.Title == match);

                    if (counter == null)
                    {
                        Log.Info("Не найден счетчик" + match + "в списке счетчиков автонумерации", "");
                    }
                    else
                    {
                        // Every occurrence of that placeholder gets the current value, e.g.
                        // template "ORD-{{Main}}" with counter 41 gives "ORD-41".
                        string docNumber = template.Template.Replace("{{" + match + "}}", counter.Counter.ToString());
                        properties.AfterProperties["DocNumber"] = docNumber;

                        // Incremented after use, so the stored counter always holds the next
                        // number to hand out (42 after the example above).
                        counter.Counter++;

                        RepositoryFactory.OfficeDocumentsModule.CountersRepository.Update(counter, properties.Web, false);
                    }
                }
            }
        }

        public void SetDocumentTitle(SPItemEventProperties properties)
        {
            // Runs only when a DocNumber exists, whether typed in or set earlier in the same
            // event.
            if (!String.IsNullOrEmpty(Convert.ToString(properties.AfterProperties["DocNumber"])))
            {
                DateTime date;

                if (!String.IsNullOrEmpty(properties.AfterProperties["RegistrationData"].ToString()))
                    date = Convert.ToDateTime(properties.AfterProperties["RegistrationData"]);
                else
                {
                    date = DateTime.Now;
                    // A missing registration date defaults to now and is written back in
                    // yyyy-MM-dd form, so the saved item gets the same date the title uses.
                    properties.AfterProperties["RegistrationData"] = date.ToString("yyyy-MM-dd");
                }

                // The title is the number, a hyphen and the date in the current culture's short
                // date format.
                properties.AfterProperties["Title"] = string.Format("{0}-{1}", properties.AfterProperties["DocNumber"].ToString(), date.ToShortDateString());
            }
        }

        /// <summary>
        /// Добавляем обратную связь
        /// </summary>
        /// <param name="properties"></param>
        public void ReverseLookupConnect(SPItemEventProperties properties)
        {
            // Gives every document listed in this entity's ConnectDocs a lookup back to this
            // entity, so the link shows from both sides.
            OfficeDocumentsOffice_documentsEntity entity =
                RepositoryFactory.OfficeDocumentsModule.Office_documentsRepository.GetEntity(properties.Web, properties);

            // Nothing to mirror when there are no links, which also avoids a lookup call with an
            // empty ID list.
            if (entity.ConnectDocs == null || entity.ConnectDocs.Count == 0)
                return;

            OfficeDocumentsOffice_documentsEntity[] revereseEntities =
                RepositoryFactory.OfficeDocumentsModule.Office_documentsRepository.GetDocumentsByIds(properties.Web,
                entity.ConnectDocs.Select(i => i.LookupId).ToArray());

            foreach (var item in revereseEntities)
                AddRevereseLookup(entity.ID, item, properties.Web);
        }

        /// <summary>
        /// Удаляем обратную связь
        /// </summary>
        /// <param name="docId"></param>
        /// <param name="revereseDoc"></param>
        /// <param name="web"></param>
        private void DeleteRevereseLookup(int docId, OfficeDocumentsOffice_documentsEntity revereseDoc, SPWeb web)
        {
            // Removes only the first entry that points at docId.
            revereseDoc.ConnectDocs.Remove(revereseDoc.ConnectDocs.FirstOrDefault(i => i.LookupId == docId));
            RepositoryFactory.OfficeDocumentsModule.Office_documentsRepository.Update(revereseDoc, web, false);
        }

        /// <summary>
        /// Добавляем обратную связь
        /// </summary>
        /// <param name="docId"></param>
        /// <param name="reverseDoc"></param>
        /// <param name="web"></param>
        private void AddRevereseLookup(int docId, OfficeDocumentsOffice_documentsEntity reverseDoc, SPWeb web)
        {
            // Creates the collection when the field is empty so that Add below has something to
            // add to.
            if (reverseDoc.ConnectDocs == null)
            {
                reverseDoc.ConnectDocs = new SPFieldLookupValueCollection();
            }

            // The lookup is stored by ID only, with empty display text.
            reverseDoc.ConnectDocs.Add(new SPFieldLookupValue(docId, ""));
            RepositoryFactory.OfficeDocumentsModule.Office_documentsRepository.Update(reverseDoc, web, false); 
        }

        /// <summary>
        /// добавление документов из обратной связи
        /// </summary>
        /// <param name="properties"></param> 
        public void UpdateLookupConnect(SPItemEventProperties properties)
        {
            // Brings back-links in line with this entity's current ConnectDocs. If the entity
            // links {2,3} and documents 3 and 4 link to it, 4 loses its back-link, 2 gains one and
            // 3 is left as is.
            OfficeDocumentsOffice_documentsEntity entity =
                RepositoryFactory.OfficeDocumentsModule.Office_documentsRepository.GetEntity(properties.Web, properties);

            // An empty collection here means every document that still links back has that link
            // removed below.
            if (entity.ConnectDocs == null)
            {
                entity.ConnectDocs = new SPFieldLookupValueCollection();
            }

            OfficeDocumentsOffice_documentsEntity[] revereseEntities =
                RepositoryFactory.OfficeDocumentsModule.Office_documentsRepository.GetAllDocumentsWithConnectedDocs(properties.Web, properties.ListItemId);

            var reverseForDelete =
                revereseEntities.Where(i => !entity.ConnectDocs.Select(q => q.LookupId).Contains(i.ID));

            foreach (var item in reverseForDelete)
                DeleteRevereseLookup(properties.ListItemId, item, properties.Web);

            // Selects the linked IDs that do not yet link back, so only those documents are loaded
            // and updated.
            var ids = entity.ConnectDocs.Where(i => !revereseEntities.Select(q => q.ID).Contains(i.LookupId)).Select(i => i.LookupId);
            var reverseEntitiesForAdd = RepositoryFactory.OfficeDocumentsModule.Office_documentsRepository.GetDocumentsByIds(properties.Web, ids.ToArray());

            foreach (var item in reverseEntitiesForAdd)
                AddRevereseLookup(properties.ListItemId, item, properties.Web);
        }        
    }
}
