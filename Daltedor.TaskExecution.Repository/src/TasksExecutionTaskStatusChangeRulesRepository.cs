/*
 * Repository for status-change rule items, adding nothing to the inherited base repository.
 */
using Microsoft.SharePoint;
using DALTEDOR.Core;
using DALTEDOR.Repository.Repository;
using Daltedor.TaskExecution.Core;

namespace Daltedor.TaskExecution.Repository
{
    public class TasksExecutionTaskStatusChangeRulesRepository : BaseEntityRepository<TasksExecutionTaskStatusChangeRulesEntity> { }
}
