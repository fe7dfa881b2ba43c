/*
 * Feature receiver whose Unity setup hook only makes sure the shared task execution container is
 * configured, so features and item receivers reuse the same one-time registrations.
 */
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.SharePoint.WebControls;
using DALTEDOR.Logging;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.Core;
using System.Security.Principal;

namespace Daltedor.TaskExecution.Initialization
{    
    public class TaskExecutionFeatureReceiver : UnityFeatureReceiver
    {
        protected override void UnityConfiguration()
        {
            DaltedorTaskExecutionUnityConfiguration.EnsureConfigured();
        }
    }
}
