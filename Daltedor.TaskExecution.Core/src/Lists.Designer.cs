using DALTEDOR.SharePointDataModel;


namespace Daltedor.TaskExecution.Core
{
	public static class Lists
	{
		public static readonly ListDefinition TaskExecutionList = new ListDefinition
		{ 
			InternalName = "TaskExecutionList",
			Title = "Поручения",
			Description = "СДЦ. Контроль исполнения поручений. Список поручений"
		};

		public static readonly ListDefinition RedirectedTaskList = new ListDefinition
		{ 
			InternalName = "RedirectedTaskList",
			Title = "Переназначаемые задачи"
		};

		public static readonly ListDefinition TaskStatusChangeRules = new ListDefinition
		{ 
			InternalName = "TaskStatusChangeRules",
			Title = "Правила смены статуса задач"
		};

		public static readonly ListDefinition TaskNotificationTemplates = new ListDefinition
		{ 
			InternalName = "TaskNotificationTemplates",
			Title = "Шаблоны оповещений для задач",
            IsLibrary = true
		};
	}
}
