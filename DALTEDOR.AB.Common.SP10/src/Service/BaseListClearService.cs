/*
 * Deletes every item of a SharePoint list in batches of at most 1000 and can then reset the list's
 * next item ID. Process(web, listId, isResetIntId) resolves the list and calls Process(web, list).
 * On each pass, that method has CreateBatchCommand build a Batch XML with one Delete method per
 * item returned by CreateItemListForDeletion, then runs it with SPWeb.ProcessBatchData. Progress
 * is written to the console.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.SP10.Entity;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseListClearService
    {
        /// <summary>
        /// Caps the items fetched and deleted per batch; dividing ItemCount by it also fixes how
        /// many passes run.
        /// </summary>
        private const int BATCH_DATA_CHANK_MAX_SIZE = 1000;

        protected virtual void Process(SPWeb web, Guid listId, bool isResetIntId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listId, "listId");

            Console.WriteLine(String.Format("{0}===========================================================", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

            SPList list = web.Lists[listId];

            Process(web, list);

            list.Update();

            // The reset runs only after list.Update and only when requested; BaseIntIdResetService
            // writes the content database directly with SQL.
            if (isResetIntId)
            {
                IntIdResetService.Process(web.Site, list.ID.ToString());
            }
        }

        protected virtual void Process(SPWeb web, SPList list)
        {
            CheckHelper.CheckNull(list, "list");

            if (list.ItemCount > 0)
            {
                // The pass count is fixed before deletion starts: 2500 items give 1 + 2500 / 1000
                // = 3 passes, and exactly 2000 also gives 3. Each pass re-reads list.ItemCount and
                // does nothing once it is 0.
                int iterationsCount = 1 + list.ItemCount / BATCH_DATA_CHANK_MAX_SIZE;

                for (int itegration = 0; itegration < iterationsCount; ++itegration)
                {
                    if (list.ItemCount > 0)
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        StringBuilder builder = CreateBatchCommand(list);
                        Console.WriteLine("Deleting ...");
                        web.ProcessBatchData(builder.ToString());
                        list.Update();
                    }
                }
            }
        }

        protected virtual StringBuilder CreateBatchCommand(SPList list)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?><Batch>");
            builder.Append(CreateBatchCommandBody(list));
            builder.Append("</Batch>");
            return builder;
        }

        protected virtual string CreateBatchCommandBody(SPList list)
        {
            Console.WriteLine("Total list item count: {0}", list.ItemCount);
            Console.WriteLine("Getting items ID for deletion ... ");

            SPListItemCollection itemListForDeletion = CreateItemListForDeletion(list);
            Console.WriteLine("Selected {0} list item for delete", itemListForDeletion.Count);
            Console.WriteLine("Creating deleting operation chank ... ");

            // Format runs in stages. Here the fragment is inserted literally, doubled braces and
            // all, while {{0}} in the outer text becomes {0}. At the next Format, that {0} takes
            // the list GUID, and the fragment's {{0}} and {{1}} become {0} and {1}, which
            // CreateBatchCommandBody fills per item.
            string commandTemplate =
                String.Format(
                "<Method><SetList Scope=\"Request\">{{0}}</SetList> {0}<SetVar Name=\"Cmd\">Delete</SetVar></Method>"
                , "<SetVar Name=\"ID\">{{0}}</SetVar>"
                );
            // Document library items also need owsfileref, filled from the item's FileRef, next to
            // the ID.
            if (list.BaseType == SPBaseType.DocumentLibrary)
            {
                commandTemplate =
                    String.Format(
                    "<Method><SetList Scope=\"Request\">{{0}}</SetList> {0}<SetVar Name=\"Cmd\">Delete</SetVar></Method>"
                    , "<SetVar Name=\"ID\">{{0}}</SetVar><SetVar Name=\"owsfileref\">{{1}}</SetVar>"
                    );
            }

            commandTemplate = String.Format(commandTemplate, list.ID);

            return CreateBatchCommandBody(list, commandTemplate, itemListForDeletion);
        }

        protected virtual string CreateBatchCommandBody(SPList list, string command, SPListItemCollection itemListForDeletion)
        {
            StringBuilder body = new StringBuilder();

            // An empty selection yields an empty string, so the Batch sent for it contains no
            // Method elements.
            if (itemListForDeletion.Count > 0)
            {
                foreach (SPListItem item in itemListForDeletion)
                {
                    if (list.BaseType == SPBaseType.DocumentLibrary)
                    {
                        body.Append(
                                string.Format(command, item.ID.ToString(), item["FileRef"].ToString())
                            );
                    }
                    else
                    {
                        body.Append(
                                string.Format(command, item.ID.ToString())
                            );
                    }
                }
            }

            return body.ToString();
        }
        protected virtual SPListItemCollection CreateItemListForDeletion(SPList list)
        {
            SPQuery query = new SPQuery();
            query.ViewFields = "<FieldRef Name='ID' />";

            if (list.BaseType == SPBaseType.DocumentLibrary)
            {
                query.ViewFields += "<FieldRef Name='FileRef' />";
            }

            query.RowLimit = BATCH_DATA_CHANK_MAX_SIZE;
            // RecursiveAll returns items inside folders as well as the folders, so nested content
            // is deleted too; only ID, plus FileRef in document libraries, is loaded.
            query.ViewAttributes = "Scope=\"RecursiveAll\"";

            SPListItemCollection dataForDeletion = list.GetItems(query);

            return dataForDeletion;
        }

        /// <summary>
        /// Returns a new instance on every access.
        /// </summary>
        public BaseIntIdResetService IntIdResetService
        {
            get { return new BaseIntIdResetService(); }
        }
    }
}
