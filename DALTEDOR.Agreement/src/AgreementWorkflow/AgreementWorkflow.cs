/*
 * Runs a contract-agreement approval as a SharePoint sequential workflow, whose activities are
 * wired in the class's designer part. On activation it reads the process ID from the initiation
 * data and maps task-list field names to IDs. It then walks the process's stage chain into an
 * ordered list that an outer replicator runs one stage after another. For each stage it logs,
 * sends an e-mail, and runs an inner replicator that creates one task per stage user, either in
 * turn or all at once. When all stages finish, it logs again and e-mails that the process is
 * complete. The public fields are the binding targets for these activities.
 */
namespace DALTEDOR.Agreement.AgreementWorkflow
{
    using System;
    using System.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.Runtime;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    
    using Microsoft.Practices.Unity;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;
    using Microsoft.SharePoint.Workflow;
    using Microsoft.SharePoint.WorkflowActions;
    
    using DALTEDOR.Logging;
    using DALTEDOR.Notification;
    using DALTEDOR.Repository.Repository;
    using DALTEDOR.SharePoint.Interoperation;
    using DALTEDOR.Agreement.Repository;
    using DALTEDOR.Agreement.TaskTracking;
    using DALTEDOR.Agreement.Initialization;

    public sealed partial class AgreementWorkflow : UnitySequentialWorkflowActivity
    {
        public AgreementWorkflow()
        {
            InitializeComponent();
        }

        private void onAgreementWorkflowActivated_Invoked(object sender, ExternalDataEventArgs e)
        {
            // Initiation data must be the process item ID as a decimal string; anything else makes
            // Int32.Parse throw and stops activation.
            ProcessID = Int32.Parse(workflowProperties.InitiationData);

            // The capacity matches the field count, and the table is bound to the task activity's
            // Fields. Hashtable.Add throws on a duplicate internal name.
            InternalNameToGuidHash = new Hashtable(workflowProperties.TaskList.Fields.Count);

            foreach (SPField field in workflowProperties.TaskList.Fields)
            {
                InternalNameToGuidHash.Add(field.InternalName, field.Id);
            }
        }

        #region Stages
        #region Replicator Event Handlers
        private void replicateStages_Initialized(object sender, EventArgs e)
        {
            var stageRepository = this.RepositoryFactory.AgreementModule.StagesAgreementRepository;
            // The process's Stage lookup is the end of a chain, and each stage points back through
            // PrevStage.
            var process = getCurrentProcessEntity();
            var allStages = stageRepository.GetAllEntities(this.workflowProperties.Web, false);
            var stageEntities = allStages.ToDictionary(stage => stage.ID);
            var stageIDs = new List<int>();
            var currentStage = stageEntities[process.Stage.LookupId];

            // The loop walks back to the stage with no PrevStage, then Reverse puts that stage
            // first. For example, if stage 7 links to 5 and 5 links to 2, the list is [7,5,2],
            // which becomes [2,5,7]. A PrevStage ID that is not in the list makes the dictionary
            // throw KeyNotFoundException.
            while (currentStage.PrevStage != null)
            {
                stageIDs.Add(currentStage.ID);
                currentStage = stageEntities[currentStage.PrevStage.LookupId];
            }
            stageIDs.Add(currentStage.ID);
            stageIDs.Reverse();

            // StageIDs is the outer replicator's InitialChildData, so each item becomes the
            // InstanceData of one stage child.
            StageIDs = stageIDs;

            CurrentStageID = stageIDs[0];
            // Only the exact value "Последовательная" gives Sequence. Any other value, including
            // null, makes the stage tasks run in parallel.
            CurrentStageType = stageEntities[CurrentStageID].Type == "Последовательная" ? ExecutionType.Sequence : ExecutionType.Parallel;

            SPList taskList = workflowProperties.Web.Lists.TryGetList("Задачи согласования");
            AgreementContentTypeID = taskList.ContentTypes["Задача согласования"].Id.ToString();
        }
               

        private void replicateStages_ChildInitialized(object sender, ReplicatorChildEventArgs e)
        {
            // InstanceData is one entry of StageIDs. Setting CurrentStageID here sets the stage
            // that every later getCurrentStageEntity call reads, until the next stage child
            // starts.
            CurrentStageID = (int)e.InstanceData;
            FillProperties();
        }

        /// <summary>
        /// InstanceData is one login from Users. The assignment goes to this child's own copy of
        /// the task activity, not to taskActivity1.
        /// </summary>
        private void replicateTasks_ChildInitialized(object sender, ReplicatorChildEventArgs e)
        {
            (e.Activity as TaskActivity).TaskAssignedTo = (string)e.InstanceData;
            (e.Activity as TaskActivity).TaskAssignedToFullName = GetFullNameByLogin((string)e.InstanceData);
        }

        /// <summary>
        /// Reloads the stage as the task replicator starts, so Users, which is bound as its
        /// InitialChildData, and CurrentStageType, bound as its ExecutionType, reflect the current
        /// stage.
        /// </summary>
        private void replicateTasks_Initialized(object sender, EventArgs e)
        {
            FillProperties();
        }

        /// <summary>
        /// Copies the current stage's settings into the bound fields that the task activity and the
        /// task replicator read.
        /// </summary>
        private void FillProperties()
        {
            var stage = getCurrentStageEntity();
            
            CurrentStageType = stage.Type == "Последовательная" ? ExecutionType.Sequence : ExecutionType.Parallel;
            // The due date is today plus MaxDuration days. With MaxDuration 3, tasks made today
            // are due three days from now, counted from midnight.
            TaskDueTime = DateTime.Today.AddDays(stage.MaxDuration);

            // Users is emptied and then replaced, so the replicator gets a fresh list of the
            // stage's login names.
            if (Users != null)
                Users.Clear();
            Users = new ArrayList(stage.Users.Count);
            TaskTitle = stage.TaskTitle;
            TaskDescription = stage.TaskDescription;
            Priority = stage.TaskPriority;
            Status = stage.Status;

            foreach (var User in stage.Users)
            {
                Users.Add(User.User.LoginName);             
            }

            // The template task takes the last login. Each replicated child then overwrites its
            // assignee in replicateTasks_ChildInitialized. With no users, the template keeps
            // whatever it had.
            if (Users.Count > 0)
            {
                taskActivity1.TaskAssignedTo = (string)Users[Users.Count - 1];
                taskActivity1.TaskAssignedToFullName = GetFullNameByLogin(taskActivity1.TaskAssignedTo);
            }
        }

        /// <summary>
        /// Returns null for a null login. Otherwise EnsureUser resolves the login, adding it to the
        /// site's users if needed, and the display name is returned.
        /// </summary>
        private string GetFullNameByLogin(string Login)
        {
            if (Login == null) return null;

            SPUser User = workflowProperties.Web.EnsureUser(Login);

            if (User == null) return null;

            return User.Name;            
        }

        #endregion

        #region History Items
        /// <summary>
        /// These handlers run on MethodInvoking, just before each history activity writes, so the
        /// description names the current process or stage.
        /// </summary>
        private void logProcessStarted(object sender, EventArgs e)
        {
            var activity = sender as LogToHistoryListActivity;
            var process = getCurrentProcessEntity();

            activity.HistoryDescription = "Начало процесса согласования: " + process.Title;
        }

        private void logProcessCompleted(object sender, EventArgs e)
        {
            var activity = sender as LogToHistoryListActivity;
            var process = getCurrentProcessEntity();

            activity.HistoryDescription = String.Format("Процесс согласования {0} завершен.", process.Title);
        }

        private void logStageStarted(object sender, EventArgs e)
        {
            LogToHistoryListActivity activity = sender as LogToHistoryListActivity;
            var stage = getCurrentStageEntity();

            activity.HistoryDescription = String.Format("Начало стадии согласования {0}.", stage.Title);
        }

        private void logStageCompleted(object sender, EventArgs e)
        {
            LogToHistoryListActivity activity = sender as LogToHistoryListActivity;
            var stage = getCurrentStageEntity();

            activity.HistoryDescription = String.Format("Стадия согласования {0} завершена.", stage.Title);
        }
        #endregion

        #region Email Notification
        /// <summary>
        /// Sends the stage-start e-mail. The template gets the initiator, today's date, an end day
        /// computed the same way as TaskDueTime, and a link to the workflow status page.
        /// </summary>
        private void stageStarted_ExecuteCode(object sender, EventArgs e)
        {
            var context = new NotificationContext
            {
                Web = this.workflowProperties.Web,
                Site = this.workflowProperties.Site
            };
            var stage = getCurrentStageEntity();
            context.CurrentEntity = stage;
            context.CustomObjects.Add("Initiator", this.workflowProperties.OriginatorUser);
            context.CustomObjects.Add("StartDay", DateTime.Today);
            context.CustomObjects.Add("EndDay", DateTime.Today.AddDays(stage.MaxDuration));
            string wfUrl = SPUtility.ConcatUrls(workflowProperties.WebUrl, workflowProperties.Workflow.StatusUrl);
            context.CustomObjects.Add("WorkflowUrl", wfUrl);
            context.EventType = "Началась стадия согласования";
            this.notifier.Notify(this.policy, context, null, "", null);
        }

        private void processCompletedActivityCode_ExecuteCode(object sender, EventArgs e)
        {
            var context = new NotificationContext
            {
                Web = workflowProperties.Web,
                Site = workflowProperties.Site
            };
            context.CurrentEntity = getCurrentProcessEntity();
            context.CustomObjects.Add("Initiator",  workflowProperties.OriginatorUser);
            string wfUrl = SPUtility.ConcatUrls(workflowProperties.WebUrl, workflowProperties.Workflow.StatusUrl);
            context.CustomObjects.Add("WorkflowUrl", wfUrl);
            context.EventType = "Завершен процесс согласования";
            this.notifier.Notify(this.policy, context, null, "", null);
        } 
        #endregion

        #endregion

        #region Instruments
        /// <summary>
        /// The public fields below are read and written through ActivityBind paths by name.
        /// Renaming one breaks its binding.
        /// </summary>
        public string TaskTitle;
        public string TaskDescription;
        public string Status;
        public string Priority;
        public DateTime TaskDueTime;

        public int ProcessID;

        public int CurrentStageID;
        public ExecutionType CurrentStageType;

        public string AgreementContentTypeID;

        public Guid workflowId = default(System.Guid);
        public SPWorkflowActivationProperties workflowProperties = new SPWorkflowActivationProperties();
        public ArrayList Users;

        public IList StageIDs = null;

        public Hashtable InternalNameToGuidHash;

        /// <summary>
        /// Fields marked NonSerialized are left out when the workflow instance is serialized, so
        /// they must be set again after it is reloaded. The helpers call EnsureConfigured before
        /// they read RepositoryFactory.
        /// </summary>
        [NonSerialized]
        private AgreementDataModelRepositoryFactory _repositoryFactory;
        [Dependency]
        public AgreementDataModelRepositoryFactory RepositoryFactory
        {
            get { return this._repositoryFactory; }
            set { this._repositoryFactory = value; }
        }

        [NonSerialized]
        private NotificationPolicy policy;
        /// <summary>
        /// Policy is resolved from Unity by this named registration, not by type alone.
        /// </summary>
        [Dependency("DALTEDOR.Agreement.NotificationPolicy")]
        public NotificationPolicy Policy
        {
            get { return this.policy; }
            set { this.policy = value; }
        }

        [NonSerialized]
        private EmailNotifier notifier;
        [Dependency]
        public EmailNotifier Notifier
        {
            get { return this.notifier; }
            set { this.notifier = value; }
        }

        [NonSerialized]
        private ILog log;
        [Dependency]
        public ILog Log
        {
            get 
            { 
                return this.log; 
            }
            set 
            { 
                this.log = value;
            }
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Reads the stage from the repository again on each call, using CurrentStageID. It
        /// reflects whichever stage the outer replicator last started.
        /// </summary>
        private AgreementStagesAgreementEntity getCurrentStageEntity()
        {
            this.EnsureConfigured();
            AgreementStagesAgreementRepository repo = this.RepositoryFactory.AgreementModule.StagesAgreementRepository;
            return repo.GetEntityById(this.workflowProperties.Web, this.CurrentStageID);
        }

        private AgreementProcessAgreementEntity getCurrentProcessEntity()
        {
            this.EnsureConfigured();
            AgreementProcessAgreementRepository repo = this.RepositoryFactory.AgreementModule.ProcessAgreementRepository;
            return repo.GetEntityById(this.workflowProperties.Web, this.ProcessID);

        }        
        #endregion
    }
}
