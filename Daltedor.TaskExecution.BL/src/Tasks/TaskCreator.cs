using Microsoft.SharePoint;
using Daltedor.TaskExecution.Repository;

namespace Daltedor.TaskExecution.BL.Tasks
{
    /// <summary>
    /// Класс для создания заданий
    /// </summary>
    public class TaskCreator
    {
        private TasksExecutionTaskExecutionListRepository taskRepository;

        public TaskCreator()
        {
            var repositoryFactory = new DaltedorTaskExecutionRepositoryFactory();
            this.taskRepository = repositoryFactory.TasksExecutionModule.TaskExecutionListRepository;
        }

        /// <summary>
        /// Кopирует задачу
        /// </summary>
        /// <param name="entity">исходная сущность задачи</param>
        /// <param name="userId">ID юзера которому назначается копия задачи</param>
        /// <returns>копию сущности задачи</returns>
        private TasksExecutionTaskExecutionListEntity CopyTask(TasksExecutionTaskExecutionListEntity entity, int userId)
        {
            return new TasksExecutionTaskExecutionListEntity
            {
                Body = entity.Body,
                DocumentLink = entity.DocumentLink,
                DueDate = entity.DueDate,
                ExecutionNote = entity.ExecutionNote,
                AssignedTo = new SPFieldUserValueCollection { new SPFieldUserValue { LookupId = userId }}, // Меняем ответственного
                IsRedirectedTask = entity.IsRedirectedTask,
                Status = entity.Status,
                TaskChainIds = entity.TaskChainIds,
                TaskCreated = entity.TaskCreated,
                Title = entity.Title
            };
        }

        /// <summary>
        /// Создает задачу
        /// </summary>
        /// <param name="properties">свойства события элемента списка</param>
        /// <param name="user">Ответственный за задачу</param>
        /// <returns>созданную сущность задачи</returns>
        public TasksExecutionTaskExecutionListEntity CreateTask(SPItemEventProperties properties, SPFieldUserValue user)
        {
            var originalTask = this.taskRepository.Create(properties.Web, properties.ListItem);
            TasksExecutionTaskExecutionListEntity copyTask = CopyTask(originalTask, user.LookupId);
            
            this.taskRepository.Add(copyTask, properties.Web);

            return copyTask;
        }
    }
}
