/*
 * Item event receiver whose Unity setup hook logs a start message and then makes sure the shared
 * task execution container is configured; the static flag there keeps repeated events from
 * registering everything again.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using Daltedor.TaskExecution.Repository;
using DALTEDOR.Logging;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.SharePointDataModel;
using System.Security.Permissions;

namespace Daltedor.TaskExecution.Initialization
{
    public class TaskExecutionItemEventReceiver : UnityItemEventReceiver
    {       
        protected override void UnityConfiguration()
        {
            ILog log = new Logger();
            log.Info("TaskExecutionItemEventReceiver.Start_UnityConfiguration", "");

            DaltedorTaskExecutionUnityConfiguration.EnsureConfigured();
        }
    }
}
