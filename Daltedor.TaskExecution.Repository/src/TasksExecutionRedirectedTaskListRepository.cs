/*
 * Loads the redirected-task items whose author is the user making the request on the given web.
 */
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.Repository.Repository;

namespace Daltedor.TaskExecution.Repository
{
    public class TasksExecutionRedirectedTaskListRepository : BaseEntityRepository<TasksExecutionRedirectedTaskListEntity>
    {
        public TasksExecutionRedirectedTaskListEntity[] GetRedirectedTasksItemsForCurrentUser(SPWeb web)
        {
            var query = new Query
            {
                Where = new Filter(FilterType.Eq, "Author", web.CurrentUser.ID, FilterValueType.Lookup)
             };
            var items = ListItemAccessor.GetEntities(query, web, 0);
            return items;
        }
    }
}
