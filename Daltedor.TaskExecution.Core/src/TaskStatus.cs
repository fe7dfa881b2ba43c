/*
 * Task status values, each carrying a Russian Description attribute as its display text; numeric
 * values run from 0 to 4.
 */
using System.ComponentModel;

namespace Daltedor.TaskExecution.Core
{
    public enum TaskStatus
    {
        [Description("Назначена")]
        Assigned = 0,

        [Description("Переназначена")]
        Redirected = 1,

        [Description("В работе")]
        InWork = 2,

        [Description("Исполнена")]
        Completed = 3,

        [Description("Отклонена")]
        Canceled = 4
    }
}
