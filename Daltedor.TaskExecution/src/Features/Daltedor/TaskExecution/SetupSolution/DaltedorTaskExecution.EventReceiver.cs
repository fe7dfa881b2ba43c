using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.SharePoint.Unity;
using Daltedor.TaskExecution.BL;
using Daltedor.TaskExecution.Initialization;

namespace Daltedor.TaskExecution.Features.Daltedor.TaskExecution.SetupSolution
{
    /// <summary>
    /// Дообработчик событий для фичи DaltedorTaskExecution
    /// </summary>
    [Guid("8750c014-9d45-47cd-9318-ee450682951d")]
    [UnityContainer("DaltedorTaskExecution.UnityContainer")]
    public class DaltedorTaskExecutionEventReceiver : TaskExecutionFeatureReceiver
    {
        /// <summary>
        /// Установщик приложения исполнения поручений
        /// </summary>
        [Dependency]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public TaskExecutionSetup TaskExecutionSetupInst { get; set; }

        /// <summary>
        /// Обработчик активации фичи
        /// </summary>
        /// <param name="properties">Свойства фичи</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // ReSharper disable once PossibleNullReferenceException
            var web = properties.Feature.Parent as SPWeb;
            TaskExecutionSetupInst.Install(web);
        }
    }
}
