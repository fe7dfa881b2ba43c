/*
 * Web-scoped feature receiver that passes the web it is activated on to the injected
 * AgreementSetup for installation. The properties marked Dependency are filled by Unity.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using System.Security.Permissions;
using DALTEDOR.SharePoint.Unity;
using DALTEDOR.Agreement.Initialization;
using Microsoft.Practices.Unity;
using DALTEDOR.Agreement.BL;
using Microsoft.SharePoint.WorkflowActions;
using DALTEDOR.Logging;
using Microsoft.SharePoint.Workflow;
using System.Web;
using DALTEDOR.Notification;

namespace DALTEDOR.Agreement.Features.DALTEDOR.Agreement
{
    [Guid("ca6b42d2-c13f-43c0-aa30-8e35cf8b9edd")]
    [UnityContainer("DALTEDOR.Agreement.UnityContainer")]
    public class DALTEDOREventReceiver : AgreementFeatureReceiver
    {
        [Dependency]
        public AgreementSetup AgreementSetup { get; set; }

        [Dependency]
        public ILog log { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The parent is cast to SPWeb, so the feature must be scoped to a web for Install to
            // receive one.
            var web = properties.Feature.Parent as SPWeb;
            AgreementSetup.Install(web);
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            var web = properties.Feature.Parent as SPWeb;
        }
    }
}
