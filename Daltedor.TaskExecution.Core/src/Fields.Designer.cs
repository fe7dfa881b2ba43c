using System;
using DALTEDOR.SharePointDataModel;


namespace Daltedor.TaskExecution.Core
{
	public class Fields
	{

		public Fields()
		{
		}

		public static readonly ColumnDefinition TaskCreated = new ColumnDefinition
		{
			InternalName = "TaskCreated",
			DisplayName = "Дата поручения",
			FieldType = Microsoft.SharePoint.SPFieldType.DateTime,
			IsStructValueRequired = true
		};
		public static readonly ColumnDefinition DueDate = new ColumnDefinition
		{
			InternalName = "DueDate",
			DisplayName = "Дата исполнения",
			FieldType = Microsoft.SharePoint.SPFieldType.DateTime
		};
		public static readonly ColumnDefinition AssignedTo = new ColumnDefinition
		{
			InternalName = "AssignedTo",
			DisplayName = "Кому",
			FieldType = Microsoft.SharePoint.SPFieldType.User,
			IsMultipleValue = true
		};
		public static readonly ColumnDefinition TaskChainIds = new ColumnDefinition
		{
			InternalName = "TaskChainIds",
			DisplayName = "Цепочка задач"
		};
		public static readonly ColumnDefinition IsRedirectedTask = new ColumnDefinition
		{
			InternalName = "IsRedirectedTask",
			DisplayName = "Задача созднана переназначением",
			FieldType = Microsoft.SharePoint.SPFieldType.Boolean,
			IsStructValueRequired = true
		};
		public static readonly ColumnDefinition DocumentLink = new ColumnDefinition
		{
			InternalName = "DocumentLink",
			DisplayName = "Документ",
			FieldType = Microsoft.SharePoint.SPFieldType.URL
		};
		public static readonly ColumnDefinition Status = new ColumnDefinition
		{
			InternalName = "Status",
			DisplayName = "Статус",
			PropertyType = typeof(TaskStatus),
			IsStructValueRequired = true
		};
		public static readonly ColumnDefinition ExecutionNote = new ColumnDefinition
		{
			InternalName = "ExecutionNote",
			DisplayName = "Состояние исполнения"
		};
		public static readonly ColumnDefinition Body = new ColumnDefinition
		{
			InternalName = "Body",
			DisplayName = "Описание"
		};
		public static readonly ColumnDefinition ParentTaskChainIds = new ColumnDefinition
		{
			InternalName = "ParentTaskChainIds",
			DisplayName = "Родительские задачи"
		};
		public static readonly ColumnDefinition CanBeChangedTo = new ColumnDefinition
		{
			InternalName = "CanBeChangedTo",
			DisplayName = "Может быть изменён на"
		};
		public static readonly ColumnDefinition StatusAsNumber = new ColumnDefinition
		{
			InternalName = "StatusAsNumber",
			DisplayName = "Инд."
		};
		public static readonly ColumnDefinition SortOrderByStatus = new ColumnDefinition
		{
			InternalName = "SortOrderByStatus",
			DisplayName = "Сортировка по статусу"
		};
		public static readonly ColumnDefinition TaskTitle = SPColumns.Title.CopyWithNewDisplayName("Задача");
		public static readonly ColumnDefinition TaskAuthor = SPColumns.Author.CopyWithNewDisplayName("От кого");
		public static readonly ColumnDefinition TaskStatusChangeRulesTitle = SPColumns.Title.CopyWithNewDisplayName("Статус");

	}
}
