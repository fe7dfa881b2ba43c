/*
 * Queries the task list for tasks matching a set of IDs, and for tasks filtered against the
 * Canceled and Completed statuses.
 */
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.Core;
using DALTEDOR.Repository.Repository;
using Daltedor.TaskExecution.Core;
using Microsoft.SharePoint.Administration;

namespace Daltedor.TaskExecution.Repository
{
    public class TasksExecutionTaskExecutionListRepository : BaseEntityRepository<TasksExecutionTaskExecutionListEntity>
    {
        public TasksExecutionTaskExecutionListEntity[] GetTasksByIdCollection(SPWeb web, int[] idCollection)
        {
            // An empty ID array returns at once without querying the list.
            if(idCollection.Length == 0)
                return new TasksExecutionTaskExecutionListEntity[0];
                
            var complExpr = new ComplexExpression
            {
                Operator = idCollection.Length < 2 ? Operator.None : Operator.Or
            };
            foreach (var i in idCollection)
            {
                // Each ID adds one Eq filter, so duplicate IDs add duplicate filters.
                complExpr.Expressions.Add(new Filter(FilterType.Eq, "ID", i, FilterValueType.Integer));
            }
            Query query = new Query
            {
                Where = complExpr

            };
            var items = ListItemAccessor.GetEntities(query, web, 0);
            return items;
        }

        public TasksExecutionTaskExecutionListEntity[] GetUncompletedTasks(SPWeb web)
        {
            var query = new Query();
            // Status is stored as text, so each filter compares with the status's description
            // string rather than the enum value.
            var complExpr =
                new Filter(FilterType.Neq, Daltedor.TaskExecution.Core.Fields.Status.InternalName, TaskStatus.Canceled.GetDescription(), FilterValueType.Text) *
                new Filter(FilterType.Neq, Daltedor.TaskExecution.Core.Fields.Status.InternalName, TaskStatus.Completed.GetDescription(), FilterValueType.Text);
            query.Where = complExpr;
            var items = ListItemAccessor.GetEntities(query, web, 0);
            return items;
        }
    }
}
