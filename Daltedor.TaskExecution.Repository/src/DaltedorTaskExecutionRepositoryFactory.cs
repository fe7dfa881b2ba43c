/*
 * Picks the repository for a SharePoint list by comparing the list's title, exactly and
 * case-sensitively, with the list names set in the TasksExecutionModule built by the constructor.
 * Each module property read builds a new repository, so every call returns a fresh instance.
 */
using System;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Repository;

namespace Daltedor.TaskExecution.Repository
{
    public class DaltedorTaskExecutionRepositoryFactory : IRepositoryFactory
    {
        public TasksExecutionModule TasksExecutionModule { get; private set; }
        public DaltedorTaskExecutionRepositoryFactory()
        {
            TasksExecutionModule = new TasksExecutionModule();
        }

        public IBaseEntityRepository GetRepository(SPList list)
        {
            if (list.Title == TasksExecutionModule.TaskExecutionListRepository.ListItemAccessor.ListName)
                return TasksExecutionModule.TaskExecutionListRepository;
            if (list.Title == TasksExecutionModule.RedirectedTaskListRepository.ListItemAccessor.ListName)
                return TasksExecutionModule.RedirectedTaskListRepository;
            if (list.Title == TasksExecutionModule.TaskStatusChangeRulesRepository.ListItemAccessor.ListName)
                return TasksExecutionModule.TaskStatusChangeRulesRepository;
            // Reached when the title matches none of the three configured list names.
            throw new ApplicationException("Невозможно найти репозиторий");
        }
    }
}
