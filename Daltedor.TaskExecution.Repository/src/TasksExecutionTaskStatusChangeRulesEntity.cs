/*
 * Entity for a status-change rule: a title and its CanBeChangedTo text.
 */
using DALTEDOR.Repository.Entities;

namespace Daltedor.TaskExecution.Repository
{
    public class TasksExecutionTaskStatusChangeRulesEntity : BaseEntity
    {
        public string Title { get; set; }

        public string CanBeChangedTo { get; set; }

    }
}
