/*
 * Empties a SharePoint list by deleting its items in batches of up to 1000 through
 * ProcessBatchData, and can reset the list's next item id afterwards. The GUID overload looks up
 * the list, runs the batch loop, then passes the list id to IntIdResetService. On each pass it
 * queries up to 1000 item ids, plus file paths for document libraries. It turns those into Delete
 * methods inside one Batch XML document and submits that document against the web.
 */
using System;
using System.Security;
using System.Text;
using Microsoft.SharePoint;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    internal class ListClearService
    {
        protected virtual void Process(SPWeb web, Guid listId, bool isResetIntId)
        {
            CheckHelper.CheckNull(web, "web");
            CheckHelper.CheckNull(listId, "listId");

            SPList list = web.Lists[listId];
            Process(web, list);
            list.Update();
            if (isResetIntId)
            {
                IntIdResetServiceInst.Process(web.Site, list.ID.ToString());
            }
        }
        private const int BATCH_DATA_CHANK_MAX_SIZE = 1000;

        protected virtual void Process(SPWeb web, SPList list)
        {
            CheckHelper.CheckNull(list, "list");

            if (list.ItemCount > 0)
            {
                // One pass per full or partial thousand: 2500 items gives 1 + 2 = 3 passes, each
                // removing at most BATCH_DATA_CHANK_MAX_SIZE items.
                int step = 1 + list.ItemCount / BATCH_DATA_CHANK_MAX_SIZE;
                for (int i = 0; i < step; i++)
                {
                    // Re-checked on each pass so no empty batch is submitted once the list is
                    // drained.
                    if (list.ItemCount > 0)
                    {
                        Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        StringBuilder batch = CreateBatchCommand(list);
                        Console.WriteLine("Deleting ...");
                        web.ProcessBatchData(batch.ToString());
                        list.Update();
                    }
                }
            }
        }

        protected virtual StringBuilder CreateBatchCommand(SPList list)
        {
            StringBuilder batch = new StringBuilder();
            batch.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?><Batch>");
            batch.Append(CreateBatchCommandBody(list));
            batch.Append("</Batch>");
            return batch;
        }

        protected virtual string CreateBatchCommandBody(SPList list)
        {
            Console.WriteLine("Total list item count: {0}", list.ItemCount);

            Console.WriteLine("Getting items ID for deletion ... ");
            SPListItemCollection itemListForDeletion = CreateItemListForDeletion(list);
            Console.WriteLine("Selected {0} list item for delete", itemListForDeletion.Count);

            Console.WriteLine("Creating deleting operation chank ... ");
            // The template is built in stages. This Format leaves {0} for the list id and inserts
            // the ID SetVar text with its {{0}} intact. The next Format fills in the list GUID and
            // reduces {{0}} to {0}, which is later filled with each item id.
            string command = string.Format(@"<Method><SetList Scope=""Request"">{{0}}</SetList> {0}<SetVar Name=""Cmd"">Delete</SetVar></Method>", @"<SetVar Name=""ID"">{{0}}</SetVar>");
            if (list.BaseType == SPBaseType.DocumentLibrary)
            {
                // Document libraries also send the item's FileRef as owsfileref, filled from {1}
                // for each item.
                command = string.Format(@"<Method><SetList Scope=""Request"">{{0}}</SetList> {0}<SetVar Name=""Cmd"">Delete</SetVar></Method>", @"<SetVar Name=""ID"">{{0}}</SetVar><SetVar Name=""owsfileref"">{{1}}</SetVar>");
            }

            command = string.Format(command, list.ID);

            return CreateBatchCommandBody(list, command, itemListForDeletion);
        }

        protected virtual string CreateBatchCommandBody(SPList list, string command, SPListItemCollection itemListForDeletion)
        {
            StringBuilder body = new StringBuilder();
            if (itemListForDeletion.Count > 0)
            {
                foreach (SPListItem item in itemListForDeletion)
                {
                    if (list.BaseType == SPBaseType.DocumentLibrary)
                    {
                        // FileRef is XML-escaped because it is placed inside the batch XML.
                        body.Append(string.Format(command, item.ID.ToString(), SecurityElement.Escape(item["FileRef"].ToString())));
                    }
                    else
                    {
                        body.Append(string.Format(command, item.ID.ToString()));
                    }
                }
            }

            return body.ToString();
        }

        protected virtual SPListItemCollection CreateItemListForDeletion(SPList list)
        {
            SPQuery query = new SPQuery();
            query.ViewFields = @"<FieldRef Name='ID' />";
            if (list.BaseType == SPBaseType.DocumentLibrary)
            {
                query.ViewFields += @"<FieldRef Name='FileRef' />";
            }
            // Caps each query at one batch's worth of items.
            query.RowLimit = BATCH_DATA_CHANK_MAX_SIZE;
            // RecursiveAll also returns items inside folders, and the folders themselves.
            query.ViewAttributes = "Scope=\"RecursiveAll\"";

            SPListItemCollection entities = list.GetItems(query);

            return entities;
        }

        public IntIdResetService IntIdResetServiceInst
        {
            get
            {
                // A new instance is created on each read.
                return new IntIdResetService();
            }
        }
    }
}
