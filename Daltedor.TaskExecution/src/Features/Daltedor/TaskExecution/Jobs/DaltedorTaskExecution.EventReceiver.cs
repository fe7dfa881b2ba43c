/*
 * Activating and deactivating the feature manages one TaskStateCheckingJob timer job on the web
 * application that holds the feature's web. Activation asks the injected jobFactory to delete any
 * job with the job's title and then adds a new one. Deactivation only deletes it. Both handlers
 * briefly allow farm administration objects to be changed from outside Central Administration,
 * because timer jobs are such objects. They restore the previous setting in a finally block.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using DALTEDOR.SharePoint.Unity;
using Daltedor.TaskExecution.BL;
using Daltedor.TaskExecution.Initialization;

namespace Daltedor.TaskExecution.Features.Daltedor.TaskExecution.Jobs
{
    /// <summary>
    /// Дообработчик событий для фичи DaltedorTaskExecution
    /// </summary>
    [Guid("87bff125-c4d6-42a0-9fb0-4a7537d78771")]
    [UnityContainer("DaltedorTaskExecution.UnityContainer")]
    public class DaltedorTaskExecutionEventReceiver : TaskExecutionFeatureReceiver
    {
        /// <summary>
        /// Фабрика для создания TimerJob'ов
        /// </summary>
        [Dependency]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public JobFactory jobFactory { get; set; }

        /// <summary>
        /// Обработчик активации фичи
        /// </summary>
        /// <param name="properties">Свойства фичи</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The current value is captured so that the finally block can restore exactly what was
            // there, not just switch it back on.
            var remoteAdministratorAccessDenied = SPWebService.ContentService.RemoteAdministratorAccessDenied;
            try
            {
                // While this is true, SharePoint rejects changes to administration objects such as
                // timer jobs made from a content web application, so the job calls below would
                // fail.
                SPWebService.ContentService.RemoteAdministratorAccessDenied = false;
                // ReSharper disable once PossibleNullReferenceException
                var web = properties.Feature.Parent as SPWeb;
                // Deletion comes before creation, so activating the feature again goes through
                // delete-then-add instead of adding alongside an earlier job with the same title.
                jobFactory.DeleteJobIfExists(web.Site.WebApplication, TaskStateCheckingJob.JobTitle);
                CreateTaskStateCheckingJob(web);
            }
            finally
            {
                // This runs even when deletion or creation throws, so the farm setting never stays
                // relaxed.
                SPWebService.ContentService.RemoteAdministratorAccessDenied = remoteAdministratorAccessDenied;
            }
        }

        /// <summary>
        /// Обработчик деактивации фичи
        /// </summary>
        /// <param name="properties">Свойства фичи</param>
        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            var remoteAdministratorAccessDenied = SPWebService.ContentService.RemoteAdministratorAccessDenied;
            try
            {
                SPWebService.ContentService.RemoteAdministratorAccessDenied = false;
                // ReSharper disable once PossibleNullReferenceException
                var web = properties.Feature.Parent as SPWeb;
                // Deactivation uses the same title lookup as activation, so it finds the job that
                // activation created.
                jobFactory.DeleteJobIfExists(web.Site.WebApplication, TaskStateCheckingJob.JobTitle);
            }
            finally
            {
                SPWebService.ContentService.RemoteAdministratorAccessDenied = remoteAdministratorAccessDenied;
            }
        }

        /// <summary>
        /// The job is tied to the web application, not the web. The web is still passed to
        /// jobFactory.AddJob along with the job.
        /// </summary>
        private void CreateTaskStateCheckingJob(SPWeb web)
        {
            var webApp = web.Site.WebApplication;

            var timerJob = new TaskStateCheckingJob(webApp);
            jobFactory.AddJob(web, timerJob, 0);

        }
    }
}
