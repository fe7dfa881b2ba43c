/*
 * A timer job runs on a web application and, on each run, opens the web whose URL is stored under
 * "WebUrl" in its Properties and passes it to TasksCompleteControl.Check. Both constructors ensure
 * the Unity configuration exists before they inject Logger and TasksCompleteControl. This way
 * instances created by code and instances deserialized by SharePoint both have their dependencies.
 */
using System;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using DALTEDOR.Logging;
using DALTEDOR.SharePoint.Unity;
using Daltedor.TaskExecution.BL;
using Daltedor.TaskExecution.Initialization;

namespace Daltedor.TaskExecution
{
    /// <summary>
    /// Contains logic for TaskStateCheckingJob jobtype
    /// </summary>
    [UnityContainer("DaltedorTaskExecution.UnityContainer")]
    public class TaskStateCheckingJob : SPJobDefinition, IUnityContainerOwner
    {
        /// <summary>
        /// The job's name and title both use this value, and the feature receiver passes it to
        /// jobFactory when it deletes the job.
        /// </summary>
        public const string JobTitle = "TALDELIO. Контроль исполнения поручений. Проверка выполнения задач";

        /// <summary>
        /// Логгер, используемый для диагностики работы
        /// </summary>
        [Dependency]
        public ILog Logger { get; set; }

        [Dependency]
        public TasksCompleteControl TasksCompleteControl { get; set; }

        /// <summary>
        /// Unity-контейнер
        /// </summary>
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        public TaskStateCheckingJob()
        {
            // SharePoint uses this constructor when it deserializes the job to run it, so the
            // build-up here is what gives Execute its Logger and TasksCompleteControl.
            DaltedorTaskExecutionUnityConfiguration.EnsureConfigured();
            UnityLocator.BuildUp(this);
        }

        /// <summary>
        /// No server is given, and SPJobLockType.Job means that only one server in the farm runs
        /// each scheduled execution.
        /// </summary>
        public TaskStateCheckingJob(SPWebApplication webApplication)
            : base(JobTitle, webApplication, null, 
                SPJobLockType.Job)
        {
            Title = JobTitle;
            DaltedorTaskExecutionUnityConfiguration.EnsureConfigured();
            UnityLocator.BuildUp(this);
        }

        public override void Execute(Guid targetInstanceId)
        {
            // The "WebUrl" entry must exist before the job runs. A missing key yields null from
            // the Properties indexer and makes ToString throw.
            var webUrl = Properties["WebUrl"].ToString();
            Logger.Info("Запуск задания TALDELIO. Контроль исполнения поручений. Проверка выполнения задач", webUrl);

            using (var site = new SPSite(webUrl))
            {
                // OpenWeb without arguments opens the web addressed by WebUrl. Disposal happens
                // here because this job created the SPSite.
                using (var webCollaboration = site.OpenWeb())
                {
                    TasksCompleteControl.Check(webCollaboration);
                }
            }
        }
    }
}
