/*
 * Describes three lists of the TasksExecution module on the given data model: the task execution
 * list, a redirected task list and the status change rules list. Each block calls Module with the
 * shared module name, picks a list, then chains Column calls, so columns are added in the order
 * written.
 */
using Daltedor.TaskExecution.Core;
using DALTEDOR.SharePointDataModel;

namespace Daltedor.TaskExecution.SharePointDataModel
{
    public class DefinitionsConfigurator
    {
        public void Configure(DataModel dataModel)
        {
            dataModel.Module(DataModelConfigurator.ModuleName)
                .List(Lists.TaskExecutionList)
                    .Column(new ColumnDefinition { InternalName = "Title", DisplayName = "Задача" })
                    .Column(Fields.Body)
                    .Column(Fields.ExecutionNote)
                    .Column(Fields.Status)
                    .Column(Fields.TaskAuthor.SetReadOnly(true))
                    .Column(Fields.TaskCreated)
                    .Column(Fields.DueDate)
                    .Column(Fields.AssignedTo)
                    .Column(Fields.TaskChainIds)
                    .Column(Fields.IsRedirectedTask)
                    .Column(Fields.DocumentLink)
                    .Column(SPColumns.Editor.SetReadOnly(true));
            
            dataModel.Module(DataModelConfigurator.ModuleName)
                .List(Lists.RedirectedTaskList)
                    .Column(Fields.ParentTaskChainIds)
                    .Column(SPColumns.Author.SetReadOnly(true));
            
            dataModel.Module(DataModelConfigurator.ModuleName)
                .List(Lists.TaskStatusChangeRules)
                    .Column(new ColumnDefinition { InternalName = "Title", DisplayName = "Статус" })
                    .Column(Fields.CanBeChangedTo);
        }
    }
}
