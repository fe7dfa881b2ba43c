// Stands in for Microsoft.SharePoint.Workflow (SharePoint 2013 workflow host, WF3): the workflow templates the farm's
// features declare (a <Workflow> element in an element file under TEMPLATE/FEATURES beside the program, as SharePoint
// reads them), the activation and task properties the workflow classes bind to, and SPWorkflowManager.StartWorkflow,
// which records the started instance (item, initiation data) with its association. WF3 (System.Workflow) does not run on Mono, so no workflow runtime
// executes the instance here. Also SPBuiltInFieldId.EncodedAbsUrl and SPRelatedFieldCollection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint.Workflow;
using SharePointStandIn;

namespace Microsoft.SharePoint
{
    public static partial class SPBuiltInFieldId
    {
        public static readonly Guid EncodedAbsUrl = new Guid("7177cfc7-f399-4d4d-905d-37dd51bc90bf");
    }

    /// <summary>The related items of a task (a value type of the task list's RelatedItems column).</summary>
    public class SPRelatedFieldCollection : List<string>
    {
    }

    public partial class SPSite
    {
        public SPWorkflowManager WorkflowManager => new SPWorkflowManager();
    }
}

namespace Microsoft.SharePoint.Workflow
{
    public enum SPWorkflowRunOptions { Synchronous = 0, Asynchronous = 1, SynchronousAllowPostpone = 2 }

    public enum SPWorkflowHistoryEventType
    {
        None = 0, WorkflowStarted = 1, WorkflowCompleted = 2, WorkflowCancelled = 3, WorkflowDeleted = 4, TaskCreated = 5,
        TaskCompleted = 6, TaskModified = 7, TaskRolledBack = 8, TaskDeleted = 9, WorkflowError = 10, WorkflowComment = 11
    }

    /// <summary>A started workflow instance.</summary>
    public class SPWorkflow
    {
        internal SPWorkflow(Guid instanceId, SPListItem item, SPWorkflowAssociation association, string initiationData)
        {
            InstanceId = instanceId;
            ParentItem = item;
            ParentAssociation = association;
            InitiationData = initiationData;
        }

        public Guid InstanceId { get; }
        public SPListItem ParentItem { get; }
        public SPWorkflowAssociation ParentAssociation { get; }
        public string InitiationData { get; }
        /// <summary>The workflow status page, relative to the web.</summary>
        public string StatusUrl => "_layouts/15/WrkStat.aspx?List=" + ParentItem.ParentList.ID.ToString("B") + "&WorkflowInstanceID=" + InstanceId.ToString("B");
    }

    public class SPWorkflowManager
    {
        /// <summary>Starts the association's workflow on the item: records the instance (item, initiation data) with the
        /// association and gives its status page.</summary>
        public SPWorkflow StartWorkflow(object context, SPWorkflowAssociation association, string eventData, Guid instanceId, SPWorkflowRunOptions runOptions)
        {
            if (association == null) throw new ArgumentNullException(nameof(association));
            if (!association.AllowManual) throw new SPException("Рабочий процесс '" + association.Name + "' нельзя запустить вручную.");
            var item = (SPListItem)context;
            var workflow = new SPWorkflow(instanceId, item, association, eventData);
            association.Data.Instances.Add(new WorkflowInstanceData { Id = instanceId, ItemId = item.ID, InitiationData = eventData });
            return workflow;
        }
    }

    /// <summary>The properties a workflow is activated with (bound by OnWorkflowActivated).</summary>
    [Serializable]
    public class SPWorkflowActivationProperties
    {
        public string InitiationData { get; set; }
        public SPList TaskList { get; set; }
        public SPList HistoryList { get; set; }
        public SPWeb Web { get; set; }
        public SPSite Site { get; set; }
        public string WebUrl { get; set; }
        public SPWorkflow Workflow { get; set; }
        public SPUser OriginatorUser { get; set; }
        public string Originator { get; set; }
        public string ItemUrl { get; set; }
        public SPListItem Item { get; set; }
        public SPList List { get; set; }
    }

    /// <summary>The properties of a workflow task (bound by CreateTask / OnTaskChanged).</summary>
    [Serializable]
    public class SPWorkflowTaskProperties
    {
        public string AssignedTo { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public float PercentComplete { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public int TaskType { get; set; }
        public bool SendEmailNotification { get; set; }
        public Hashtable ExtendedProperties { get; } = new Hashtable();
    }

    internal static class WorkflowElements
    {
        private static readonly XNamespace Sp = "http://schemas.microsoft.com/sharepoint/";

        /// <summary>The &lt;Workflow Name Id&gt; elements of the element files under TEMPLATE/FEATURES.</summary>
        internal static IEnumerable<SPWorkflowTemplate> All()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMPLATE", "FEATURES");
            // a _layouts page runs in the ASP.NET application over TEMPLATE/LAYOUTS
            if (!Directory.Exists(folder)) folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "FEATURES"));
            if (!Directory.Exists(folder)) return Enumerable.Empty<SPWorkflowTemplate>();
            return Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories)
                .SelectMany(file => XDocument.Load(file).Descendants(Sp + "Workflow"))
                .Select(element => new SPWorkflowTemplate(new Guid((string)element.Attribute("Id")), (string)element.Attribute("Name")))
                .ToList();
        }
    }
}

namespace SharePointStandIn
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "")]
    internal class WorkflowInstanceData
    {
        [DataMember] public Guid Id;
        [DataMember] public int ItemId;
        [DataMember] public string InitiationData;
    }

    internal partial class WorkflowAssociationData
    {
        [DataMember] private List<WorkflowInstanceData> instances;
        internal List<WorkflowInstanceData> Instances => instances ?? (instances = new List<WorkflowInstanceData>());
    }
}
