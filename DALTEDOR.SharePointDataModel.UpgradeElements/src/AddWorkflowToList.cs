using DALTEDOR.SharePoint.Interoperation.Service;
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    public class AddWorkflowToList : IUpgardeElement
    {
        public AddWorkflowToList()
        {
            AllowManual = true;
        }

        /// <summary>
        /// Внутреннее название списка, к которому подключается рабочий процесс
        /// </summary>
        public String ListInternalName
        {
            get;
            set;
        }

        /// <summary>
        /// ID шаблона рабочего процесса
        /// </summary>
        public String WorkflowTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Название рабочего процесса
        /// </summary>
        public String WorkflowDisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Внутреннее название списка задач, который будет использоваться в рабочем процессе
        /// </summary>
        public String TaskListInternalName
        {
            get;
            set;
        }

        /// <summary>
        /// Внутреннее название списка журнала, который будет использоваться в рабочем процессе
        /// </summary>
        public String HistoryListInternalName
        {
            get;
            set;
        }

        /// <summary>
        /// Разрешить запуск вручную
        /// </summary>
        public Boolean AllowManual
        {
            set;
            get;
        }

        /// <summary>
        /// Запускать при создании
        /// </summary>
        public Boolean AutoStartCreate
        {
            get;
            set;
        }

        /// <summary>
        /// Запускать при изменении
        /// </summary>
        public Boolean AutoStartChange
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            WorkflowService wfService = new WorkflowService();
            if (wfService.IsExists(web, ListInternalName, WorkflowDisplayName))
            {
                context["ExistBefore"] = true;
                throw new ApplicationException("Рабочий процесс уже подключен к списку");
            }
            else
            {
                wfService.AddWorkflowToList(web, ListInternalName, TaskListInternalName, HistoryListInternalName, WorkflowTemplate, WorkflowDisplayName, AllowManual, AutoStartCreate, AutoStartChange);
                context["ExistBefore"] = false;
            }
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            if (context.ContainsKey("ExistBefore"))
            {
                bool exist = (bool)context["ExistBefore"];
                if (!exist)
                {
                    WorkflowService wfService = new WorkflowService();
                    wfService.RemoveWorkflowFromList(web, ListInternalName, WorkflowDisplayName);
                }
            }
        }
    }
}
