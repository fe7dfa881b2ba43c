using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using DALTEDOR.Logging;
using DALTEDOR.Repository.Entities;
using DALTEDOR.SharePoint.Interoperation.Service;
using DALTEDOR.SharePoint.Unity;
using Daltedor.TaskExecution.BL;
using Daltedor.TaskExecution.BL.Tasks;
using Daltedor.TaskExecution.Core;
using Daltedor.TaskExecution.Initialization;
using Daltedor.TaskExecution.Repository;
using DALTEDOR.SharePoint.Interoperation;

namespace Daltedor.TaskExecution.TaskExecutionListEventReceiver
{
    /// <summary>
    /// Обработчик событий спискоа "Исполнение поручений. Список заданий"
    /// </summary>
    [UnityContainer("DaltedorTaskExecution.UnityContainer")]
    public class TaskExecutionListEventReceiver : TaskExecutionItemEventReceiver
    {
        [Dependency]
        public TaskChainManager TaskChainManagerInst { get; set; }

        [Dependency]
        public DaltedorTaskExecutionRepositoryFactory RepositoryFactory { get; set; }

        public TasksExecutionTaskExecutionListRepository TaskRepository
        {
            get { return RepositoryFactory.TasksExecutionModule.TaskExecutionListRepository; }
        }

        [Dependency]
        public NotificationService NotificationService { get; set; }

        /// <summary>
        /// Логгер, используемый для диагностики работы
        /// </summary>
        [Dependency]
        public ILog Logger { get; set; }

        [Dependency]
        public ListItemPropertyBagService ListItemPropertyBagService { get; set; }

        [Dependency]
        public TaskCreator TaskCreator { get; set; }

        [Dependency]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public EventReceiverService EventReceiverService { get; set; }

        [Dependency]
        public TasksStatusChecker TasksStatusChecker { get; set; }

        /// <summary>
        /// Обработчик события добавления
        /// </summary>
        public override void ItemAdding(SPItemEventProperties properties)
        {
            base.ItemAdding(properties);

        }

        /// <summary>
        /// Обработчик события обновления
        /// </summary>
        public override void ItemUpdating(SPItemEventProperties properties)
        {

            Logger.Info("TaskExecutionListEventReceiver.ItemUpdating");
            try
            {
                base.ItemUpdating(properties);

                var web = properties.Web;

                var assignedToOrigin = TaskRepository.Create(web, properties.ListItem);
                var assignedToNew = TaskRepository.Create(web, properties);

                if (assignedToOrigin.UserHaventAccessToTask(web, web.CurrentUser))
                {
                    var errorMessage = "Невозможно сохранить изменения. Вы не можете изменить эту задачу";
                    Logger.Info("Отмена редактирования: " + errorMessage);
                    EventReceiverService.TerminateUpdating(properties, errorMessage);
                }

                if (!assignedToOrigin.UserHaveFullAccessToTask(web.CurrentUser) &&
                    assignedToOrigin.CheckNonExecutorPropertiesChanged(web, assignedToNew) &&
                    !TasksStatusChecker.TaskCanChangeStatus(web, assignedToOrigin, assignedToNew.Status))
                {
                    var errorMessage = "Невозможно сохранить изменения. Вы не можете менять поля «Задача», «Дата поручения», «Дата исполнения» и «Кому»";
                    Logger.Info("Отмена редактирования: " + errorMessage);
                    EventReceiverService.TerminateUpdating(properties, errorMessage);
                }


                if (!assignedToOrigin.AssignedTo.EqualsUserValueCollection(assignedToNew.AssignedTo))
                {
                    //Выставляем флаг о том что Ответственный был изменен для итема
                    //В общем доступе у нас только метод после обновления итема. 
                    //Т.е. проставить флаг до сохранения итема не можем
                    //В ItemUpdated и распложен обработчик, который уведомит адресатов про смену ответственного
                    ListItemPropertyBagService.AddToItemEventEventProperties(properties, "AssignedToChanged", bool.TrueString);
                }

                if (assignedToOrigin.Status != assignedToNew.Status)
                {
                    //Выставляем флаг о том что Статус был изменен для итема
                    //В общем доступе у нас только метод после обновления итема. 
                    //Т.е. проставить флаг до сохранения итема не можем
                    //В ItemUpdated и распложен обработчик, который уведомит адресатов про смену статуса
                    ListItemPropertyBagService.AddToItemEventEventProperties(properties, "StatusChanged", bool.TrueString);
                }

            }
            catch (System.Exception ex)
            {
                Logger.Error(ex.Message, ex);
            }

            Logger.Info("TaskExecutionListEventReceiver.ItemUpdating Completed");
        }

        /// <summary>
        /// Обработчик события удаления
        /// </summary>
        public override void ItemDeleting(SPItemEventProperties properties)
        {
            base.ItemDeleting(properties);
        }

        /// <summary>
        /// Обработчик события после добавления
        /// </summary>
        public override void ItemAdded(SPItemEventProperties properties)
        {
            base.ItemAdded(properties);
            Logger.Info("TaskExecutionListEventReceiver.ItemAdded");
            try
            {
                ProcessMultipleTaskExecutors(properties);

                using (new DisabledItemEventsScope())
                {
                    // С события срабатывающего после добавления можно изменять и обновлять итем
                    // http://msdn.microsoft.com/en-us/library/office/ee541151.aspx
                    TaskChainManagerInst.AddTaskToTaskChain(properties.Web, properties.ListItemId);
                }

                NotificationService.NotifyTaskAdded(properties);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex.Message, ex);
            }
            Logger.Info("TaskExecutionListEventReceiver.ItemAdded Completed");
        }


        /// <summary>
        /// Обработчик события после обновления
        /// </summary>
        public override void ItemUpdated(SPItemEventProperties properties)
        {
            base.ItemUpdated(properties);
            Logger.Info("TaskExecutionListEventReceiver.ItemUpdated");

            try
            {
                ProcessMultipleTaskExecutors(properties);

                using (new DisabledItemEventsScope())
                {
                    TaskChainManagerInst.AddTaskToTaskChain(properties.Web, properties.ListItemId);
                }

                SendNotificationsIfNessesary(properties);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex.Message, ex);
            }
            Logger.Info("TaskExecutionListEventReceiver.ItemUpdated Completed");
        }

        /// <summary>
        /// Отправить уведомления на сервер исполнения поручений об изменениях в задаче, есди они произошли
        /// </summary>
        /// <param name="properties">Свойства итема</param>
        private void SendNotificationsIfNessesary(SPItemEventProperties properties)
        {

            var task = TaskRepository.Create(properties.Web, properties);
            task.ListItem = properties.ListItem;

            //Проверяем наличие в ItemEventProperties выставленных признаков, что Статус и Ответственный уже были изменены   
            //В общем доступе единственный метод для доступа к этим свойствам после сохранения итема
            if (ListItemPropertyBagService.GetFromItemEventEventProperties(properties, "AssignedToChanged") == bool.TrueString)
            {
                NotificationService.NotifyAssignedToChanged(properties.Web, task);
                ListItemPropertyBagService.AddToItemEventEventProperties(properties, "AssignedToChanged", bool.FalseString);
            }

            if (ListItemPropertyBagService.GetFromItemEventEventProperties(properties, "StatusChanged") == bool.TrueString)
            {
                NotificationService.NotifyStatusChanged(properties.Web, task);
                ListItemPropertyBagService.AddToItemEventEventProperties(properties, "StatusChanged", bool.FalseString);
            }

        }

        private void ProcessMultipleTaskExecutors(SPItemEventProperties properties)
        {
            var item = properties.ListItem;

            var assignedToValue = item[Daltedor.TaskExecution.Core.Fields.AssignedTo.InternalName];
            var multipleTaskExecutors = assignedToValue == null
                                            ? new SPFieldUserValueCollection()
                                            : new SPFieldUserValueCollection(properties.Web, assignedToValue.ToString());

            if (multipleTaskExecutors.Count > 1)
            {
                var firstAssignedTo = multipleTaskExecutors[0];
                multipleTaskExecutors.RemoveAt(0);
                foreach (var assignedTo in multipleTaskExecutors)
                {
                    var task = TaskCreator.CreateTask(properties, assignedTo);
                    OnMultipleTaskCreated(properties.Web, task);
                }

                using (new DisabledItemEventsScope())
                {
                    properties.ListItem[Daltedor.TaskExecution.Core.Fields.AssignedTo.InternalName] = firstAssignedTo.ToString();
                    properties.ListItem.Update();
                }
            }
        }

        protected virtual void OnMultipleTaskCreated(SPWeb web, TasksExecutionTaskExecutionListEntity newTask)
        {
        }
    }
}
