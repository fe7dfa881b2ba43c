/*
 * Base workflow activity that configures the agreement Unity container and then has UnityLocator
 * inject it into the instance, so subclasses can use UnityContainer.
 */
using System;
using System.Workflow.Activities;
using Microsoft.Practices.Unity;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.Agreement.Initialization
{
    [UnityContainer(AgreementUnityConfiguration.UnityContainerName)]
    public class UnitySequentialWorkflowActivity : SequentialWorkflowActivity, IUnityContainerOwner
    {
        public UnitySequentialWorkflowActivity()
        {
            // Configuration must come first so that BuildUp finds the registrations in place.
            AgreementUnityConfiguration.EnsureConfigured();
            UnityLocator.BuildUp(this);
        }

        /// <summary>
        /// The container is left out when the activity is serialized; EnsureConfigured runs BuildUp
        /// again to fill it.
        /// </summary>
        [NonSerialized]
        public IUnityContainer unityContainer;

        public IUnityContainer UnityContainer
        {
            get { return unityContainer; }
            set { unityContainer = value; }
        }

        public void EnsureConfigured()
        {
            UnityLocator.BuildUp(this);
        }
    }
}
