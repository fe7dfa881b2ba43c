/*
 * When the feature is activated, the task view is placed on the welcome page of the web the
 * feature belongs to, and it is removed again on deactivation; both steps go through a new
 * TaskViewSetup.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Daltedor.TaskExecution.BL;

namespace Daltedor.TaskExecution.Features.Daltedor.TaskExecution.InstallTasksOnDepartmentSite
{
    /// <summary>
    /// Дообработчик событий для фичи DaltedorTaskExecution
    /// </summary>
    [Guid("f18c1e49-5554-4514-98ec-510620da0e86")]
    public class DaltedorTaskExecutionEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Обработчик события активации фичи.
        /// </summary>
        /// <param name="properties">Свойства фичи.</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            var taskViewSetup = new TaskViewSetup();
            // The feature must be scoped to a web. For any other parent the cast yields null, and
            // reading web.RootFolder on the next line throws.
            var web = properties.Feature.Parent as SPWeb;
            taskViewSetup.SetupTasksViewOnPage(web, web.RootFolder.WelcomePage);
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            var taskViewSetup = new TaskViewSetup();
            var web = properties.Feature.Parent as SPWeb;
            // Deactivation passes the same web and welcome page that activation used, so removal
            // targets the page that setup changed.
            taskViewSetup.UninstallTaskViewFromPage(web, web.RootFolder.WelcomePage);
        }
    }
}
