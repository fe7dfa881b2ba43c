/*
 * Runs one SharePoint workflow task from creation to completion as a sequence of child activities.
 * It creates a task item with the given content type, writes a history entry, waits for the
 * creation event and writes another entry. It then loops on task-change events until the task
 * counts as finished, completes the task and writes a final history entry. The children share
 * state through bindings to this activity's members: taskId links creation, change and completion,
 * while SPTaskProperties and SPAfterProperties carry field values in and out. Creation, every
 * change event and completion each send a notification built from the agreement entity found by
 * TaskListItemId, after the injected services are rebuilt through Unity.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WorkflowActions;
using System.Collections;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;
using DALTEDOR.Notification;
using DALTEDOR.Agreement.Repository;
using DALTEDOR.Logging;
using DALTEDOR.Repository.Entities;
using System.Collections.Generic;

namespace DALTEDOR.Agreement.TaskTracking
{
    [UnityContainer("DALTEDOR.Agreement.UnityContainer")]
    public class TaskActivity : SequenceActivity, IUnityContainerOwner
    {
        #region DP's
        //Dependency properties for the Activity

        /// <summary>
        /// Инициатор запуска
        /// </summary>
        public static DependencyProperty InitiatorProperty = DependencyProperty.Register("Initiator", typeof(string), typeof(TaskActivity));
        /// <summary>
        /// Заголовок задачи
        /// </summary>
        public static DependencyProperty TaskTitleProperty = DependencyProperty.Register("TaskTitle", typeof(System.String), typeof(TaskActivity));
        /// <summary>
        /// Описание задачи
        /// </summary>
        public static DependencyProperty TaskDescriptionProperty = DependencyProperty.Register("TaskDescription", typeof(System.String), typeof(TaskActivity));
        /// <summary>
        /// Исполнитель задачи
        /// </summary>
        public static DependencyProperty TaskAssignedToProperty = DependencyProperty.Register("TaskAssignedTo", typeof(System.String), typeof(TaskActivity));
        /// <summary>
        /// Статус задачи
        /// </summary>
        public static DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(System.String), typeof(TaskActivity));
        /// <summary>
        /// Срок исполнения задачи
        /// </summary>
        public static DependencyProperty TaskDueDayProperty = DependencyProperty.Register("TaskDueDay", typeof(DateTime), typeof(TaskActivity));
        /// <summary>
        /// Приоритет задачи
        /// </summary>
        public static DependencyProperty PriorityProperty = DependencyProperty.Register("Priority", typeof(System.String), typeof(TaskActivity));
        /// <summary>
        /// Идентификатор контент типа
        /// </summary>
        public static DependencyProperty ContentTypeIdProperty = DependencyProperty.Register("ContentTypeId", typeof(System.String), typeof(TaskActivity));
        /// <summary>
        /// Коллекция полей списка контент-тип (используется для определения GUID'ов)
        /// </summary>
        public static DependencyProperty FieldsProperty = DependencyProperty.Register("Fields", typeof(System.Object), typeof(TaskActivity));
        /// <summary>
        /// Текущий Web
        /// </summary>
        public static DependencyProperty WebProperty = DependencyProperty.Register("Web", typeof(SPWeb), typeof(TaskActivity));
        /// <summary>
        /// Текущий SPSite
        /// </summary>
        public static DependencyProperty WebSiteProperty = DependencyProperty.Register("WebSite", typeof(SPSite), typeof(TaskActivity));
        /// <summary>
        /// Лист для которого создается задача
        /// </summary>
        public static DependencyProperty ListProperty = DependencyProperty.Register("List", typeof(SPList), typeof(TaskActivity));
        /// <summary>
        /// Абсолютный адрес элемента
        /// </summary>
        public static DependencyProperty ItemUrlProperty = DependencyProperty.Register("ItemUrl", typeof(string), typeof(TaskActivity));
        /// <summary>
        /// Идентификатор элемента задачи по согласованию
        /// </summary>
        public static DependencyProperty TaskListItemIdProperty = DependencyProperty.Register("TaskListItemId", typeof(int), typeof(TaskActivity));
        /// <summary>
        /// Заголовок согласуемого элемента, для использования в логах бизнес-процесса
        /// </summary>
        public static DependencyProperty ItemTitleProperty = DependencyProperty.Register("ItemTitle", typeof(string), typeof(TaskActivity));
        #endregion

        #region activities
        /// <summary>
        /// These children are assembled in InitializeComponent; taskTrackingActivity holds only
        /// onAgreementTaskChanged and is the body of whileTaskNotCompletedActivity, so each pass of
        /// the loop waits for exactly one change event.
        /// </summary>
        private OnTaskChanged onAgreementTaskChanged;
        private CompleteTask completeAgreementTask;
        private WhileActivity whileTaskNotCompletedActivity;
        private CreateTaskWithContentType createTaskWithContentType1;
        private LogToHistoryListActivity logToHistoryListActivityTaskCreating;
        private LogToHistoryListActivity logToHistoryListActivityTaskTracking;
        private LogToHistoryListActivity logToHistoryListActivityTaskCompleted;
        private SequenceActivity taskTrackingActivity;
        private OnTaskCreated onTaskCreated1;
        #endregion

        #region props
        /// <summary>
        /// The service fields are [NonSerialized], so they are not kept when the workflow instance
        /// is persisted and come back null after a reload; EnsureConfigured refills them through
        /// UnityLocator.BuildUp before each notification uses them.
        /// </summary>
        [NonSerialized]
        private AgreementDataModelRepositoryFactory repositoryFactory;
        [NonSerialized]
        private NotificationPolicy policy;
        [NonSerialized]
        private EmailNotifier notifier;
        [NonSerialized]
        private ILog log;

        /// <summary>
        /// Filled by Unity property injection; TaskStatusChanged and onTaskCreated1_Invoked take
        /// TaskAgreementRepository from its AgreementModule.
        /// </summary>
        [Dependency()]
        public AgreementDataModelRepositoryFactory RepositoryFactory
        {
            get { return repositoryFactory; }
            set { repositoryFactory = value; }
        }
                
        /// <summary>
        /// Resolved by Unity under the named registration in the attribute rather than the default
        /// one, and passed unchanged to every Notifier.Notify call.
        /// </summary>
        [Dependency("DALTEDOR.Agreement.NotificationPolicy")]
        public NotificationPolicy Policy
        {
            get { return policy; }
            set { policy = value; }
        }
        [Dependency()]
        public EmailNotifier Notifier
        {
            get { return notifier; }
            set { notifier = value; }
        }
        [Dependency()]
        public ILog Log
        {
            get { return log; }
            set { log = value; }
        }

        /// <summary>
        /// Public and [NonSerialized] like the injected services, so it is also lost when the
        /// instance is persisted; the UnityContainer property below is the IUnityContainerOwner
        /// member that wraps it.
        /// </summary>
        [NonSerialized]
        public IUnityContainer unityContainer;

        public IUnityContainer UnityContainer
        {
            get { return unityContainer; }
            set { unityContainer = value; }
        }
        #endregion

        /// <summary>
        /// Used only as text in the history entries and assigned nowhere in this class, so it must
        /// be set from outside for the assignee's name to appear.
        /// </summary>
        public String TaskAssignedToFullName;

        // Guid of a target task
        public Guid taskId = default(System.Guid);

        /// <summary>
        /// Свойства задачи SPTask
        /// </summary>
        public SPWorkflowTaskProperties SPTaskProperties = new SPWorkflowTaskProperties();

        /// <summary>
        /// Измененные свойства задачи SPTask
        /// </summary>
        public SPWorkflowTaskProperties SPAfterProperties = new SPWorkflowTaskProperties();

        /// <summary>
        /// Предыдущие свойства задачи SPTask
        /// </summary>
        public SPWorkflowTaskProperties SPBeforeProperties = new SPWorkflowTaskProperties();

        /// <summary>
        /// Значения статуса задачи для корректного завершения задачи
        /// </summary>
        public string SPTaskOutcome = null;

        /// <summary>
        /// Признак завершения задачи
        /// </summary>
        private Boolean Complete;

        /// <summary>
        /// Each wrapper keeps its value in the registered DependencyProperty instead of a field,
        /// which is what lets ActivityBind and the designer attach to it; TaskTitle feeds the task
        /// title and all three history descriptions.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TaskTitle
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.TaskTitleProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.TaskTitleProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TaskDescription
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.TaskDescriptionProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.TaskDescriptionProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TaskAssignedTo
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.TaskAssignedToProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.TaskAssignedToProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Status
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.StatusProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.StatusProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public DateTime TaskDueDay
        {
            get
            {
                return ((DateTime)(base.GetValue(TaskActivity.TaskDueDayProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.TaskDueDayProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Priority
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.PriorityProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.PriorityProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ContentTypeId
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.ContentTypeIdProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.ContentTypeIdProperty, value);
            }
        }

        /// <summary>
        /// Maps field internal names such as "Status", "Priority" and "PercentComplete" to boxed
        /// Guid values; the handlers cast each entry straight to Guid, so any other value type
        /// throws.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Collections.Hashtable Fields
        {
            get
            {
                return ((Hashtable)(base.GetValue(TaskActivity.FieldsProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.FieldsProperty, value);
            }
        }

        /// <summary>
        /// Used for the EnsureUser calls, as the web of every notification context and as the web
        /// passed to the repository lookups.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public SPWeb Web
        {
            get
            {
                return ((SPWeb)(base.GetValue(TaskActivity.WebProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.WebProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public SPSite WebSite
        {
            get
            {
                return ((SPSite)(base.GetValue(TaskActivity.WebSiteProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.WebSiteProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public SPList List
        {
            get
            {
                return ((SPList)(base.GetValue(TaskActivity.ListProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.ListProperty, value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Initiator
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.InitiatorProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.InitiatorProperty, value);
            }
        }

        [CategoryAttribute("Item Category")]
        [DescriptionAttribute("ItemUrl")]
        [BrowsableAttribute(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String ItemUrl
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.ItemUrlProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.ItemUrlProperty, value);
            }
        }

        [CategoryAttribute("Item Category")]
        [DescriptionAttribute("ItemTitle")]
        [BrowsableAttribute(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String ItemTitle
        {
            get
            {
                return ((string)(base.GetValue(TaskActivity.ItemTitleProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.ItemTitleProperty, value);
            }
        }

        /// <summary>
        /// Receives the list item id of the task created by createTaskWithContentType1, and is the
        /// id used by GetEntityById when notifications are built.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [BrowsableAttribute(true)]
        [CategoryAttribute("Misc")]
        public Int32 TaskListItemId
        {
            get
            {
                return ((int)(base.GetValue(TaskActivity.TaskListItemIdProperty)));
            }
            set
            {
                base.SetValue(TaskActivity.TaskListItemIdProperty, value);
            }
        }


        /// <summary>
        /// Constructor of the current class: initializes components
        /// </summary>
		public TaskActivity()
        {
            // InitializeComponent must run first so the child activities and their handlers exist;
            // BuildUp then injects the [Dependency] properties at construction time.
            this.InitializeComponent();
            UnityLocator.BuildUp(this);
        }

        /// <summary>
        /// Builds the activity tree and its bindings
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind changedAfterPropertiesBind = new ActivityBind();
            ActivityBind changedBeforePropertiesBind = new ActivityBind();
            CorrelationToken trackingTaskToken = new CorrelationToken();
            ActivityBind changedTaskIdBind = new ActivityBind();
            ActivityBind completeTaskIdBind = new ActivityBind();
            ActivityBind completeTaskOutcomeBind = new ActivityBind();
            CodeCondition notCompleteCondition = new CodeCondition();
            ActivityBind createdAfterPropertiesBind = new ActivityBind();
            CorrelationToken creationTaskToken = new CorrelationToken();
            ActivityBind createdTaskIdBind = new ActivityBind();
            ActivityBind contentTypeIdBind = new ActivityBind();
            ActivityBind listItemIdBind = new ActivityBind();
            ActivityBind createTaskIdBind = new ActivityBind();
            ActivityBind taskPropertiesBind = new ActivityBind();
            this.onAgreementTaskChanged = new OnTaskChanged();
            this.taskTrackingActivity = new SequenceActivity();
            this.logToHistoryListActivityTaskCompleted = new LogToHistoryListActivity();
            this.completeAgreementTask = new CompleteTask();
            this.whileTaskNotCompletedActivity = new WhileActivity();
            this.logToHistoryListActivityTaskTracking = new LogToHistoryListActivity();
            this.onTaskCreated1 = new OnTaskCreated();
            this.logToHistoryListActivityTaskCreating = new LogToHistoryListActivity();
            this.createTaskWithContentType1 = new CreateTaskWithContentType();

            // onAgreementTaskChanged
            changedAfterPropertiesBind.Name = "TaskActivity";
            changedAfterPropertiesBind.Path = "SPAfterProperties";
            changedBeforePropertiesBind.Name = "TaskActivity";
            changedBeforePropertiesBind.Path = "SPBeforeProperties";
            trackingTaskToken.Name = "taskToken";
            trackingTaskToken.OwnerActivityName = "TaskActivity";
            this.onAgreementTaskChanged.CorrelationToken = trackingTaskToken;
            this.onAgreementTaskChanged.Executor = "";
            this.onAgreementTaskChanged.Name = "onAgreementTaskChanged";
            changedTaskIdBind.Name = "TaskActivity";
            changedTaskIdBind.Path = "taskId";
            this.onAgreementTaskChanged.Invoked += new EventHandler<ExternalDataEventArgs>(this.onSPTaskChanged_Invoked);
            this.onAgreementTaskChanged.SetBinding(OnTaskChanged.TaskIdProperty, changedTaskIdBind);
            this.onAgreementTaskChanged.SetBinding(OnTaskChanged.AfterPropertiesProperty, changedAfterPropertiesBind);
            this.onAgreementTaskChanged.SetBinding(OnTaskChanged.BeforePropertiesProperty, changedBeforePropertiesBind);

            // taskTrackingActivity
            this.taskTrackingActivity.Activities.Add(this.onAgreementTaskChanged);
            this.taskTrackingActivity.Name = "taskTrackingActivity";

            // logToHistoryListActivityTaskCompleted
            this.logToHistoryListActivityTaskCompleted.Duration = TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logToHistoryListActivityTaskCompleted.EventId = SPWorkflowHistoryEventType.WorkflowComment;
            this.logToHistoryListActivityTaskCompleted.HistoryDescription = "";
            this.logToHistoryListActivityTaskCompleted.HistoryOutcome = "";
            this.logToHistoryListActivityTaskCompleted.Name = "logToHistoryListActivityTaskCompleted";
            this.logToHistoryListActivityTaskCompleted.OtherData = "";
            this.logToHistoryListActivityTaskCompleted.UserId = -1;
            this.logToHistoryListActivityTaskCompleted.MethodInvoking += new EventHandler(this.taskCompleted);

            // completeAgreementTask
            this.completeAgreementTask.CorrelationToken = trackingTaskToken;
            this.completeAgreementTask.Name = "completeAgreementTask";
            completeTaskIdBind.Name = "TaskActivity";
            completeTaskIdBind.Path = "taskId";
            completeTaskOutcomeBind.Name = "TaskActivity";
            completeTaskOutcomeBind.Path = "SPTaskOutcome";
            this.completeAgreementTask.MethodInvoking += new EventHandler(this.completeSPTask_MethodInvoking);
            this.completeAgreementTask.SetBinding(CompleteTask.TaskIdProperty, completeTaskIdBind);
            this.completeAgreementTask.SetBinding(CompleteTask.TaskOutcomeProperty, completeTaskOutcomeBind);

            // whileTaskNotCompletedActivity
            this.whileTaskNotCompletedActivity.Activities.Add(this.taskTrackingActivity);
            notCompleteCondition.Condition += new EventHandler<ConditionalEventArgs>(this.notComplete);
            this.whileTaskNotCompletedActivity.Condition = notCompleteCondition;
            this.whileTaskNotCompletedActivity.Name = "whileTaskNotCompletedActivity";

            // logToHistoryListActivityTaskTracking
            this.logToHistoryListActivityTaskTracking.Duration = TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logToHistoryListActivityTaskTracking.EventId = SPWorkflowHistoryEventType.WorkflowComment;
            this.logToHistoryListActivityTaskTracking.HistoryDescription = "";
            this.logToHistoryListActivityTaskTracking.HistoryOutcome = "";
            this.logToHistoryListActivityTaskTracking.Name = "logToHistoryListActivityTaskTracking";
            this.logToHistoryListActivityTaskTracking.OtherData = "";
            this.logToHistoryListActivityTaskTracking.UserId = -1;
            this.logToHistoryListActivityTaskTracking.MethodInvoking += new EventHandler(this.taskTracking);

            // onTaskCreated1
            createdAfterPropertiesBind.Name = "TaskActivity";
            createdAfterPropertiesBind.Path = "SPAfterProperties";
            creationTaskToken.Name = "taskToken";
            creationTaskToken.OwnerActivityName = "TaskActivity";
            this.onTaskCreated1.CorrelationToken = creationTaskToken;
            this.onTaskCreated1.Executor = null;
            this.onTaskCreated1.Name = "onTaskCreated1";
            createdTaskIdBind.Name = "TaskActivity";
            createdTaskIdBind.Path = "taskId";
            this.onTaskCreated1.Invoked += new EventHandler<ExternalDataEventArgs>(this.onTaskCreated1_Invoked);
            this.onTaskCreated1.SetBinding(OnTaskCreated.AfterPropertiesProperty, createdAfterPropertiesBind);
            this.onTaskCreated1.SetBinding(OnTaskCreated.TaskIdProperty, createdTaskIdBind);

            // logToHistoryListActivityTaskCreating
            this.logToHistoryListActivityTaskCreating.Duration = TimeSpan.Parse("-10675199.02:48:05.4775808");
            this.logToHistoryListActivityTaskCreating.EventId = SPWorkflowHistoryEventType.WorkflowComment;
            this.logToHistoryListActivityTaskCreating.HistoryDescription = "Создание задачи по согласованию";
            this.logToHistoryListActivityTaskCreating.HistoryOutcome = "";
            this.logToHistoryListActivityTaskCreating.Name = "logToHistoryListActivityTaskCreating";
            this.logToHistoryListActivityTaskCreating.OtherData = "";
            this.logToHistoryListActivityTaskCreating.UserId = -1;
            this.logToHistoryListActivityTaskCreating.MethodInvoking += new EventHandler(this.taskCreatingLog);

            // createTaskWithContentType1
            contentTypeIdBind.Name = "TaskActivity";
            contentTypeIdBind.Path = "ContentTypeId";
            this.createTaskWithContentType1.CorrelationToken = creationTaskToken;
            listItemIdBind.Name = "TaskActivity";
            listItemIdBind.Path = "TaskListItemId";
            this.createTaskWithContentType1.Name = "createTaskWithContentType1";
            this.createTaskWithContentType1.SpecialPermissions = null;
            createTaskIdBind.Name = "TaskActivity";
            createTaskIdBind.Path = "taskId";
            taskPropertiesBind.Name = "TaskActivity";
            taskPropertiesBind.Path = "SPTaskProperties";
            this.createTaskWithContentType1.MethodInvoking += new EventHandler(this.createSPTask_MethodInvoking);
            this.createTaskWithContentType1.SetBinding(CreateTaskWithContentType.TaskIdProperty, createTaskIdBind);
            this.createTaskWithContentType1.SetBinding(CreateTaskWithContentType.TaskPropertiesProperty, taskPropertiesBind);
            this.createTaskWithContentType1.SetBinding(CreateTaskWithContentType.ContentTypeIdProperty, contentTypeIdBind);
            this.createTaskWithContentType1.SetBinding(CreateTaskWithContentType.ListItemIdProperty, listItemIdBind);

            // TaskActivity
            this.Activities.Add(this.createTaskWithContentType1);
            this.Activities.Add(this.logToHistoryListActivityTaskCreating);
            this.Activities.Add(this.onTaskCreated1);
            this.Activities.Add(this.logToHistoryListActivityTaskTracking);
            this.Activities.Add(this.whileTaskNotCompletedActivity);
            this.Activities.Add(this.completeAgreementTask);
            this.Activities.Add(this.logToHistoryListActivityTaskCompleted);
            this.Name = "TaskActivity";
            this.CanModifyActivities = false;
        }

        /// <summary>
        /// Creates task item and properties
        /// </summary>
		private void createSPTask_MethodInvoking(object sender, EventArgs e)
        {
            // Establish a value for correlation between the external system and our workflow
            // We'll use this value later to complete the same task
            // Set the taskId property for use by the HandleExternalEvent activities
            taskId = Guid.NewGuid();
            // EnsureUser resolves the login held in TaskAssignedTo to an SPUser, adding the user
            // to the web if needed; the resolved LoginName, not the raw input, becomes the
            // assignee.
            SPUser user = Web.EnsureUser(this.TaskAssignedTo);

            SPTaskProperties.AssignedTo = user.LoginName;
            SPTaskProperties.Title = TaskTitle;
            SPTaskProperties.Description = TaskDescription;

            // Appends the item link on its own line, so description "D" with ItemUrl "U" becomes
            // "D\nСвязанный элемент: U"; a null description leaves only the appended text.
            SPTaskProperties.Description += "\nСвязанный элемент: " + ItemUrl;
            // The task starts at zero percent from today, so the percent check in
            // onSPTaskChanged_Invoked cannot finish it until someone raises the value.
            SPTaskProperties.PercentComplete = 0;
            SPTaskProperties.StartDate = DateTime.Today;
            SPTaskProperties.DueDate = TaskDueDay;

            // Custom columns go into ExtendedProperties keyed by the field Guid looked up in
            // Fields; Status is checked before Priority, so with both keys missing only the Status
            // error is raised, and SPTaskProperties is left partly filled either way.
            if (Fields.ContainsKey("Status"))
            {
                Guid statusFieldId = (Guid)Fields["Status"];
                SPTaskProperties.ExtendedProperties[statusFieldId] = Status;
            }
            else
                throw new IndexOutOfRangeException("Коллекция полей списка задач не содержит поля с внутренним именем Status");

            // Fields itself must be set before the task is created, since it is dereferenced here
            // without a null check.
            if (Fields.ContainsKey("Priority"))
            {
                Guid priorityFieldId = (Guid)Fields["Priority"];
                SPTaskProperties.ExtendedProperties[priorityFieldId] = Priority;
            }
            else
                throw new IndexOutOfRangeException("Коллекция полей списка задач не содержит поля с внутренним именем Priority");
        }

        /// <summary>
        /// Tests activity for task completion 
        /// </summary>
		private void notComplete(object sender, ConditionalEventArgs e)
        {
            // The while loop evaluates this before each pass, so with Complete false at the start
            // at least one change event is always awaited; Complete is never set back to false, so
            // the loop ends after the pass that sets it.
            e.Result = !this.Complete;
        }

        /// <summary>
        /// Updates the status of any task changes, and determines the new status.
        /// </summary>
		private void onSPTaskChanged_Invoked(object sender, ExternalDataEventArgs e)
        {
            //Обработка изменения статуса/выполнения задачи
            if (Fields.ContainsKey("Status"))
            {
                Guid statusFieldId = (Guid)Fields["Status"];
                // Fields must also hold PercentComplete: a missing key yields null from the
                // Hashtable, and unboxing null to Guid throws.
                Guid percentCompleteFieldId = (Guid)Fields["PercentComplete"];


                // The after-change Status value is compared as exact, case-sensitive text with a
                // Russian and an English finished label; any other text leaves Complete unchanged,
                // and a null value throws on ToString.
                string _Status = SPAfterProperties.ExtendedProperties[statusFieldId].ToString();
                if (_Status.Equals("Завершена") || _Status.Equals("Completed"))
                    Complete = true;

                // Percent complete is stored as a fraction, so 1 means 100%: a value of "1" parses
                // to 1.0 and ends the loop, while "0.5" keeps waiting.
                var _PercentComplate = double.Parse(SPAfterProperties.ExtendedProperties[percentCompleteFieldId].ToString());
                if (_PercentComplate >= 1)
                    this.Complete = true;

                // Notifies on every change event, including edits that do not finish the task.
                this.TaskStatusChanged();
            }
            else
            {
                // Same exception type and message as in createSPTask_MethodInvoking, so callers
                // cannot tell the two failures apart by type.
                throw new IndexOutOfRangeException("Коллекция полей списка задач не содержит поля с внутренним именем Status");
            }
        }

        /// <summary>
        /// Gets and updates the task outcome value, calls method to notify.
        /// </summary>
		private void completeSPTask_MethodInvoking(object sender, EventArgs e)
        {
            // MethodInvoking fires before CompleteTask executes, and its TaskOutcome binding reads
            // SPTaskOutcome, so the outcome must be set here; the notification below is therefore
            // sent before the task is actually completed.
            this.SPTaskOutcome = "Задача завершена";
            this.TaskStatusChanged();
        }

        /// <summary>
        /// Builds the creation history text at run time, after createSPTask_MethodInvoking has run;
        /// the assignee phrase is appended only when TaskAssignedToFullName has non-whitespace
        /// text, so title "T" with an empty name gives just "Создание задачи по согласованию: T".
        /// </summary>
        private void taskCreatingLog(object sender, EventArgs e)
        {
            // The sender is the history activity whose MethodInvoking fired; the as-cast result is
            // used directly, so this handler only works when attached to a
            // LogToHistoryListActivity.
            var _sender = sender as LogToHistoryListActivity;

            _sender.HistoryDescription = "Создание задачи по согласованию: " + this.TaskTitle;
            if (!String.IsNullOrWhiteSpace(this.TaskAssignedToFullName))
            {
                _sender.HistoryDescription += " Назначение её на пользователя: " + TaskAssignedToFullName;
            }
        }

        private void taskTracking(object sender, EventArgs e)
        {
            var _sender = sender as LogToHistoryListActivity;
            // Unlike taskCreatingLog, the name is inserted even when empty, giving text that ends
            // in "пользователем ".
            _sender.HistoryDescription = String.Format("Ожидание согласования задачи \"{0}\" пользователем {1}", this.TaskTitle,
                this.TaskAssignedToFullName);
        }

        private void taskCompleted(object sender, EventArgs e)
        {
            var _sender = sender as LogToHistoryListActivity;
            // Runs as the last child, after completeAgreementTask, so the entry is written only
            // once the task has been completed.
            _sender.HistoryDescription = String.Format("Задача  \"{0}\" согласована пользователем {1}", this.TaskTitle,
                this.TaskAssignedToFullName);
        }

        /// <summary>
        /// Shared by the change handler and the completion step; unlike onTaskCreated1_Invoked it
        /// sets no EventType on the context.
        /// </summary>
        private void TaskStatusChanged()
        {
            // Services are re-injected first because their [NonSerialized] fields may be null
            // after the workflow instance was reloaded.
            this.EnsureConfigured();

            AgreementTaskAgreementRepository agreementRepo = this.RepositoryFactory.AgreementModule.TaskAgreementRepository;

            NotificationContext context = new NotificationContext();
            context.Web = Web;
            context.Site = WebSite;
            // Loads the agreement entity whose id is TaskListItemId from Web; the policy and
            // notifier receive it as the context's current entity.
            context.CurrentEntity = agreementRepo.GetEntityById(this.Web, this.TaskListItemId);

            // Initiator holds a login that EnsureUser turns into an SPUser, stored under the key
            // "Initiator".
            context.CustomObjects.Add("Initiator", Web.EnsureUser(this.Initiator));

            Notifier.Notify(Policy, context);
        }

        /// <summary>
        /// Public so outside code can refill the injected services; it only repeats the BuildUp
        /// call made by the constructor.
        /// </summary>
        public void EnsureConfigured()
        {
            UnityLocator.BuildUp(this);
        }

        /// <summary>
        /// Runs when the creation event for taskId arrives and builds the same context as
        /// TaskStatusChanged, but marks it with an EventType so the creation notice differs from
        /// status notices.
        /// </summary>
        private void onTaskCreated1_Invoked(object sender, ExternalDataEventArgs e)
        {
            this.EnsureConfigured();

            AgreementTaskAgreementRepository agreementRepo = this.RepositoryFactory.AgreementModule.TaskAgreementRepository;

            NotificationContext context = new NotificationContext();
            context.Web = Web;
            context.Site = WebSite;
            context.CurrentEntity = agreementRepo.GetEntityById(this.Web, this.TaskListItemId);
            context.EventType = "Создана задача";
            context.CustomObjects.Add("Initiator", Web.EnsureUser(this.Initiator));
            // Uses the same Policy as the later status notifications, so only EventType sets this
            // message apart.
            Notifier.Notify(Policy, context);
        }

    }

}
