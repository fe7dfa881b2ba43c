/*
 * Shared string keys for the task-execution module; TaskExecutionWebUrlKey names the root-web
 * property that GetTaskWebUrl reads.
 */
namespace Daltedor.TaskExecution.Core
{
	public static class TaskExecutionConstants
	{
		public const string UnityContainerName = "DaltedorTaskExecution.UnityContainer";
		public const string DataModelName = "DaltedorTaskExecution";
		public const string DaltedorTaskExecutionSecurityPolicylName = "DaltedorTaskExecution.SecurityPolicy";
	    public const string TaskExecutionWebUrlKey = "daltedor.taskexecution.installpath";
	}
}
