/*
 * Entity for an item in the redirected-task list, holding its parent chain id text and its author.
 */
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using Daltedor.TaskExecution.Core;

namespace Daltedor.TaskExecution.Repository
{
    public class TasksExecutionRedirectedTaskListEntity : BaseEntity
    {
        public string ParentTaskChainIds { get; set; }

        public SPFieldUserValue Author { get; set; }
    }
}
