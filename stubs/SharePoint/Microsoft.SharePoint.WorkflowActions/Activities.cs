// Stands in for Microsoft.SharePoint.WorkflowActions (SharePoint's WF3 activities): the activities the agreement
// workflow declares, with the dependency properties its designer code binds and the members it sets. They compile
// against WF3; no workflow runtime runs them here (Mono has no WF3), so they carry no execution logic of their own.
using System;
using System.Collections.Specialized;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using Microsoft.SharePoint.Workflow;

namespace Microsoft.SharePoint.WorkflowActions
{
    /// <summary>Waits for the workflow's activation and binds its properties.</summary>
    public class OnWorkflowActivated : HandleExternalEventActivity
    {
        public static DependencyProperty WorkflowIdProperty = DependencyProperty.Register("WorkflowId", typeof(Guid), typeof(OnWorkflowActivated));
        public static DependencyProperty WorkflowPropertiesProperty = DependencyProperty.Register("WorkflowProperties", typeof(SPWorkflowActivationProperties), typeof(OnWorkflowActivated));
    }

    /// <summary>Creates a task of a content type in the workflow's task list.</summary>
    public class CreateTaskWithContentType : CallExternalMethodActivity
    {
        public static DependencyProperty TaskIdProperty = DependencyProperty.Register("TaskId", typeof(Guid), typeof(CreateTaskWithContentType));
        public static DependencyProperty TaskPropertiesProperty = DependencyProperty.Register("TaskProperties", typeof(SPWorkflowTaskProperties), typeof(CreateTaskWithContentType));
        public static DependencyProperty ContentTypeIdProperty = DependencyProperty.Register("ContentTypeId", typeof(string), typeof(CreateTaskWithContentType));
        public static DependencyProperty ListItemIdProperty = DependencyProperty.Register("ListItemId", typeof(int), typeof(CreateTaskWithContentType));

        public HybridDictionary SpecialPermissions { get; set; }
    }

    /// <summary>Waits for the task's creation.</summary>
    public class OnTaskCreated : HandleExternalEventActivity
    {
        public static DependencyProperty TaskIdProperty = DependencyProperty.Register("TaskId", typeof(Guid), typeof(OnTaskCreated));
        public static DependencyProperty AfterPropertiesProperty = DependencyProperty.Register("AfterProperties", typeof(SPWorkflowTaskProperties), typeof(OnTaskCreated));

        public string Executor { get; set; }
    }

    /// <summary>Waits for a change of the task.</summary>
    public class OnTaskChanged : HandleExternalEventActivity
    {
        public static DependencyProperty TaskIdProperty = DependencyProperty.Register("TaskId", typeof(Guid), typeof(OnTaskChanged));
        public static DependencyProperty AfterPropertiesProperty = DependencyProperty.Register("AfterProperties", typeof(SPWorkflowTaskProperties), typeof(OnTaskChanged));
        public static DependencyProperty BeforePropertiesProperty = DependencyProperty.Register("BeforeProperties", typeof(SPWorkflowTaskProperties), typeof(OnTaskChanged));

        public string Executor { get; set; }
    }

    /// <summary>Marks the task complete.</summary>
    public class CompleteTask : CallExternalMethodActivity
    {
        public static DependencyProperty TaskIdProperty = DependencyProperty.Register("TaskId", typeof(Guid), typeof(CompleteTask));
        public static DependencyProperty TaskOutcomeProperty = DependencyProperty.Register("TaskOutcome", typeof(string), typeof(CompleteTask));
    }

    /// <summary>Writes an entry to the workflow's history list; MethodInvoking lets the workflow fill it first.</summary>
    public class LogToHistoryListActivity : Activity
    {
        public event EventHandler MethodInvoking;

        public TimeSpan Duration { get; set; }
        public SPWorkflowHistoryEventType EventId { get; set; }
        public string HistoryDescription { get; set; }
        public string HistoryOutcome { get; set; }
        public string OtherData { get; set; }
        public int UserId { get; set; }
    }
}
