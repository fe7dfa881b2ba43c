namespace DALTEDOR.Agreement.AgreementWorkflow
{
    using System;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using System.Workflow.Runtime;

    using Microsoft.Practices.Unity;
    using Microsoft.SharePoint.Workflow;
    using Microsoft.SharePoint.WorkflowActions;

    using DALTEDOR.Agreement.Repository;
    using DALTEDOR.Agreement.TaskTracking;
    using DALTEDOR.Logging;
    using DALTEDOR.Notification;

    public sealed partial class AgreementWorkflow
    {
        #region Designer generated code

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind contentTypeIdBind = new ActivityBind();
            ActivityBind fieldsBind = new ActivityBind();
            ActivityBind initiatorBind = new ActivityBind();
            ActivityBind itemUrlBind = new ActivityBind();
            ActivityBind listBind = new ActivityBind();
            ActivityBind priorityBind = new ActivityBind();
            ActivityBind statusBind = new ActivityBind();
            ActivityBind taskDescriptionBind = new ActivityBind();
            ActivityBind taskDueDayBind = new ActivityBind();
            ActivityBind taskTitleBind = new ActivityBind();
            ActivityBind webBind = new ActivityBind();
            ActivityBind siteBind = new ActivityBind();
            ActivityBind usersBind = new ActivityBind();
            ActivityBind stageTypeBind = new ActivityBind();
            ActivityBind stageIdsBind = new ActivityBind();
            ActivityBind workflowIdBind = new ActivityBind();
            CorrelationToken workflowToken = new CorrelationToken();
            ActivityBind workflowPropertiesBind = new ActivityBind();
            this.taskActivity1 = new TaskActivity();
            this.logToHistoryListActivityStageCompleted = new LogToHistoryListActivity();
            this.StageActivityReplicator = new ReplicatorActivity();
            this.codeActivityStageStarted = new CodeActivity();
            this.logToHistoryListActivityStageStarted = new LogToHistoryListActivity();
            this.stageActivity = new SequenceActivity();
            this.codeActivityProcessCompleted = new CodeActivity();
            this.logToHistoryListActivityProcessCompleted = new LogToHistoryListActivity();
            this.ProcessActivityReplicator = new ReplicatorActivity();
            this.logToHistoryListProcessStarted = new LogToHistoryListActivity();
            this.onAgreementWorkflowActivated = new OnWorkflowActivated();
            // 
            // taskActivity1
            // 
            contentTypeIdBind.Name = "AgreementWorkflow";
            contentTypeIdBind.Path = "AgreementContentTypeID";
            fieldsBind.Name = "AgreementWorkflow";
            fieldsBind.Path = "InternalNameToGuidHash";
            initiatorBind.Name = "AgreementWorkflow";
            initiatorBind.Path = "workflowProperties.Originator";
            this.taskActivity1.ItemTitle = null;
            itemUrlBind.Name = "AgreementWorkflow";
            itemUrlBind.Path = "workflowProperties.ItemUrl";
            listBind.Name = "AgreementWorkflow";
            listBind.Path = "workflowProperties.TaskList";
            this.taskActivity1.Log = null;
            this.taskActivity1.Name = "taskActivity1";
            this.taskActivity1.Notifier = null;
            this.taskActivity1.Policy = null;
            priorityBind.Name = "AgreementWorkflow";
            priorityBind.Path = "Priority";
            this.taskActivity1.RepositoryFactory = null;
            statusBind.Name = "AgreementWorkflow";
            statusBind.Path = "Status";
            this.taskActivity1.TaskAssignedTo = "";
            taskDescriptionBind.Name = "AgreementWorkflow";
            taskDescriptionBind.Path = "TaskDescription";
            taskDueDayBind.Name = "AgreementWorkflow";
            taskDueDayBind.Path = "TaskDueTime";
            this.taskActivity1.TaskListItemId = 0;
            taskTitleBind.Name = "AgreementWorkflow";
            taskTitleBind.Path = "TaskTitle";
            this.taskActivity1.UnityContainer = null;
            webBind.Name = "AgreementWorkflow";
            webBind.Path = "workflowProperties.Web";
            siteBind.Name = "AgreementWorkflow";
            siteBind.Path = "workflowProperties.Site";
            this.taskActivity1.SetBinding(TaskActivity.ContentTypeIdProperty, contentTypeIdBind);
            this.taskActivity1.SetBinding(TaskActivity.FieldsProperty, fieldsBind);
            this.taskActivity1.SetBinding(TaskActivity.PriorityProperty, priorityBind);
            this.taskActivity1.SetBinding(TaskActivity.StatusProperty, statusBind);
            this.taskActivity1.SetBinding(TaskActivity.TaskDescriptionProperty, taskDescriptionBind);
            this.taskActivity1.SetBinding(TaskActivity.TaskDueDayProperty, taskDueDayBind);
            this.taskActivity1.SetBinding(TaskActivity.TaskTitleProperty, taskTitleBind);
            this.taskActivity1.SetBinding(TaskActivity.WebProperty, webBind);
            this.taskActivity1.SetBinding(TaskActivity.InitiatorProperty, initiatorBind);
            this.taskActivity1.SetBinding(TaskActivity.WebSiteProperty, siteBind);
            this.taskActivity1.SetBinding(TaskActivity.ListProperty, listBind);
            this.taskActivity1.SetBinding(TaskActivity.ItemUrlProperty, itemUrlBind);
            // 
            // logToHistoryListActivityStageCompleted
            // 
            this.logToHistoryListActivityStageCompleted.Duration = TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logToHistoryListActivityStageCompleted.EventId = SPWorkflowHistoryEventType.WorkflowComment;
            this.logToHistoryListActivityStageCompleted.HistoryDescription = "";
            this.logToHistoryListActivityStageCompleted.HistoryOutcome = "";
            this.logToHistoryListActivityStageCompleted.Name = "logToHistoryListActivityStageCompleted";
            this.logToHistoryListActivityStageCompleted.OtherData = "";
            this.logToHistoryListActivityStageCompleted.UserId = -1;
            this.logToHistoryListActivityStageCompleted.MethodInvoking += new EventHandler(this.logStageCompleted);
            // 
            // StageActivityReplicator
            // 
            usersBind.Name = "AgreementWorkflow";
            usersBind.Path = "Users";
            this.StageActivityReplicator.Activities.Add(this.taskActivity1);
            stageTypeBind.Name = "AgreementWorkflow";
            stageTypeBind.Path = "CurrentStageType";
            this.StageActivityReplicator.Name = "StageActivityReplicator";
            this.StageActivityReplicator.ChildInitialized += new EventHandler<ReplicatorChildEventArgs>(this.replicateTasks_ChildInitialized);
            this.StageActivityReplicator.Initialized += new EventHandler(this.replicateTasks_Initialized);
            this.StageActivityReplicator.SetBinding(ReplicatorActivity.InitialChildDataProperty, usersBind);
            this.StageActivityReplicator.SetBinding(ReplicatorActivity.ExecutionTypeProperty, stageTypeBind);
            // 
            // codeActivityStageStarted
            // 
            this.codeActivityStageStarted.Name = "codeActivityStageStarted";
            this.codeActivityStageStarted.ExecuteCode += new EventHandler(this.stageStarted_ExecuteCode);
            // 
            // logToHistoryListActivityStageStarted
            // 
            this.logToHistoryListActivityStageStarted.Duration = TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logToHistoryListActivityStageStarted.EventId = SPWorkflowHistoryEventType.WorkflowComment;
            this.logToHistoryListActivityStageStarted.HistoryDescription = "";
            this.logToHistoryListActivityStageStarted.HistoryOutcome = "";
            this.logToHistoryListActivityStageStarted.Name = "logToHistoryListActivityStageStarted";
            this.logToHistoryListActivityStageStarted.OtherData = "";
            this.logToHistoryListActivityStageStarted.UserId = -1;
            this.logToHistoryListActivityStageStarted.MethodInvoking += new EventHandler(this.logStageStarted);
            // 
            // stageActivity
            // 
            this.stageActivity.Activities.Add(this.logToHistoryListActivityStageStarted);
            this.stageActivity.Activities.Add(this.codeActivityStageStarted);
            this.stageActivity.Activities.Add(this.StageActivityReplicator);
            this.stageActivity.Activities.Add(this.logToHistoryListActivityStageCompleted);
            this.stageActivity.Name = "stageActivity";
            // 
            // codeActivityProcessCompleted
            // 
            this.codeActivityProcessCompleted.Name = "codeActivityProcessCompleted";
            this.codeActivityProcessCompleted.ExecuteCode += new EventHandler(this.processCompletedActivityCode_ExecuteCode);
            // 
            // logToHistoryListActivityProcessCompleted
            // 
            this.logToHistoryListActivityProcessCompleted.Duration = TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logToHistoryListActivityProcessCompleted.EventId = SPWorkflowHistoryEventType.WorkflowComment;
            this.logToHistoryListActivityProcessCompleted.HistoryDescription = "";
            this.logToHistoryListActivityProcessCompleted.HistoryOutcome = "";
            this.logToHistoryListActivityProcessCompleted.Name = "logToHistoryListActivityProcessCompleted";
            this.logToHistoryListActivityProcessCompleted.OtherData = "";
            this.logToHistoryListActivityProcessCompleted.UserId = -1;
            this.logToHistoryListActivityProcessCompleted.MethodInvoking += new EventHandler(this.logProcessCompleted);
            // 
            // ProcessActivityReplicator
            // 
            stageIdsBind.Name = "AgreementWorkflow";
            stageIdsBind.Path = "StageIDs";
            this.ProcessActivityReplicator.Activities.Add(this.stageActivity);
            this.ProcessActivityReplicator.ExecutionType = ExecutionType.Sequence;
            this.ProcessActivityReplicator.Name = "ProcessActivityReplicator";
            this.ProcessActivityReplicator.ChildInitialized += new EventHandler<ReplicatorChildEventArgs>(this.replicateStages_ChildInitialized);
            this.ProcessActivityReplicator.Initialized += new EventHandler(this.replicateStages_Initialized);
            this.ProcessActivityReplicator.SetBinding(ReplicatorActivity.InitialChildDataProperty, stageIdsBind);
            // 
            // logToHistoryListProcessStarted
            // 
            this.logToHistoryListProcessStarted.Duration = TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logToHistoryListProcessStarted.EventId = SPWorkflowHistoryEventType.WorkflowComment;
            this.logToHistoryListProcessStarted.HistoryDescription = "";
            this.logToHistoryListProcessStarted.HistoryOutcome = "";
            this.logToHistoryListProcessStarted.Name = "logToHistoryListProcessStarted";
            this.logToHistoryListProcessStarted.OtherData = "";
            this.logToHistoryListProcessStarted.UserId = -1;
            this.logToHistoryListProcessStarted.MethodInvoking += new EventHandler(this.logProcessStarted);
            // 
            // onAgreementWorkflowActivated
            // 
            workflowIdBind.Name = "AgreementWorkflow";
            workflowIdBind.Path = "workflowId";
            workflowToken.Name = "workflowToken";
            workflowToken.OwnerActivityName = "AgreementWorkflow";
            this.onAgreementWorkflowActivated.CorrelationToken = workflowToken;
            this.onAgreementWorkflowActivated.EventName = "OnWorkflowActivated";
            this.onAgreementWorkflowActivated.Name = "onAgreementWorkflowActivated";
            workflowPropertiesBind.Name = "AgreementWorkflow";
            workflowPropertiesBind.Path = "workflowProperties";
            this.onAgreementWorkflowActivated.Invoked += new EventHandler<ExternalDataEventArgs>(this.onAgreementWorkflowActivated_Invoked);
            this.onAgreementWorkflowActivated.SetBinding(OnWorkflowActivated.WorkflowIdProperty, workflowIdBind);
            this.onAgreementWorkflowActivated.SetBinding(OnWorkflowActivated.WorkflowPropertiesProperty, workflowPropertiesBind);
            // 
            // AgreementWorkflow
            // 
            this.Activities.Add(this.onAgreementWorkflowActivated);
            this.Activities.Add(this.logToHistoryListProcessStarted);
            this.Activities.Add(this.ProcessActivityReplicator);
            this.Activities.Add(this.logToHistoryListActivityProcessCompleted);
            this.Activities.Add(this.codeActivityProcessCompleted);
            this.Description = "Рабочий процесс согласования договоров";
            this.Name = "AgreementWorkflow";
            this.CanModifyActivities = false;
        }

        #endregion

        private CodeActivity codeActivityStageStarted;
        private CodeActivity codeActivityProcessCompleted;
        private LogToHistoryListActivity logToHistoryListActivityStageCompleted;
        private LogToHistoryListActivity logToHistoryListActivityStageStarted;
        private SequenceActivity stageActivity;
        private TaskActivity taskActivity1;
        private LogToHistoryListActivity logToHistoryListActivityProcessCompleted;
        private LogToHistoryListActivity logToHistoryListProcessStarted;
        private ReplicatorActivity StageActivityReplicator;
        private ReplicatorActivity ProcessActivityReplicator;
        private OnWorkflowActivated onAgreementWorkflowActivated;
    }
}
