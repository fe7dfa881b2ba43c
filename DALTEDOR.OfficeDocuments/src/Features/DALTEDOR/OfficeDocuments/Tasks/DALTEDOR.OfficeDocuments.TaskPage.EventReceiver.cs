using System;
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.OfficeDocuments.BL;
using DALTEDOR.OfficeDocuments.Initialization;
using DALTEDOR.SharePoint.Unity;
using Daltedor.TaskExecution.BL;

namespace DALTEDOR.OfficeDocuments.Features.DALTEDOR.OfficeDocuments.Tasks
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("4971e27c-cc20-4b49-a683-c7ce608e5006")]
    [UnityContainer("DALTEDOR.TaskPage.UnityContainer")]
    public class DALTEDOROfficeDocumentsEventReceiver : TaskPageFeatureReceiver
    {

        [Dependency]
        public TaskPageSetup taskSetup
        {
            get;
            set;
        }

        private QuickLaunchConfigure quickLaunch;

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;
            TaskViewSetup taskViewSettup = new TaskViewSetup();
            taskViewSettup.SetupTasksViewOnPage(web, "TaskPage.aspx");
            quickLaunch = new QuickLaunchConfigure();
            quickLaunch.AddToQuickLaunch(web, "Поручения", "/TaskPage.aspx", 3);
        }



        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            TaskViewSetup taskView = new TaskViewSetup();
            SPWeb web = properties.Feature.Parent as SPWeb;
            taskView.UninstallTaskViewFromPage(web,"TaskPage.aspx");
        }
    }
}
