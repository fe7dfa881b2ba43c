/*
 * Attaches approval workflows to lists, removes them and checks for them, always addressing lists
 * by internal name through ListService. AddWorkflowToList looks up a workflow template by name,
 * resolves the target, task and history lists, and builds a list association that ties the
 * template to the task and history lists under a display name. It then sets the start options and
 * adds the association to the target list. Removal finds the association by that same display
 * name, so the display name given when adding is the key for later removal and checks. Both
 * changing methods turn on AllowUnsafeUpdates on the web before writing and turn it off at the
 * end.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using System.Globalization;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    public class WorkflowService
    {

        /// <summary>
        /// Привязать к списку процесс согласования. Если такого не существует то он будет создан
        /// </summary>
        /// <param name="web">Контейнер</param>
        /// <param name="targetListInternalName">Содержимое списка</param>
        /// <param name="taskListInternalName">Список задач</param>
        /// <param name="historyListInternalName">Список истории</param>
        /// <param name="workflowTitle">Название процесса</param>
        /// <param name="workflowDisplayName">Отображаемое название процесса</param>
        /// <param name="AllowManual">Возможно ли ручной запуск</param>
        /// <param name="AutoStartCreate">Запуск при создании</param>
        /// <param name="AutoStartChange">Запуск при обновлении</param>
        public void AddWorkflowToList(SPWeb web, string targetListInternalName, string taskListInternalName, string historyListInternalName, string workflowTitle,
        string workflowDisplayName, bool AllowManual = true, bool AutoStartCreate = false, bool AutoStartChange = false)
        {
            ListService ListServInst = new ListService();
            // The template is matched by name using CultureInfo.CurrentCulture, so the lookup
            // depends on the culture of the calling thread.
            SPWorkflowTemplate workflowTemplatesExcl = web.WorkflowTemplates.GetTemplateByName(
                                                                                        workflowTitle,
                                                                                        CultureInfo.CurrentCulture);

            SPList taskList = ListServInst.GetByInternalName(web, taskListInternalName);
            SPList histList = ListServInst.GetByInternalName(web, historyListInternalName);
            SPList targetList = ListServInst.GetByInternalName(web, targetListInternalName);
            web.AllowUnsafeUpdates = true;
            // The association only describes the binding; nothing is attached to the target list
            // until it is added to the list's WorkflowAssociations below.
            SPWorkflowAssociation excelWorkflowFacade =
                            SPWorkflowAssociation.CreateListAssociation(
                                                                        workflowTemplatesExcl,
                                                                        workflowDisplayName,
                                                                        taskList,
                                                                        histList);


            // Настраиваем параметры запуска
            excelWorkflowFacade.AllowManual = AllowManual;
            excelWorkflowFacade.AutoStartCreate = AutoStartCreate;
            excelWorkflowFacade.AutoStartChange = AutoStartChange;

            // Adding to the collection and then calling Update on the list stores the association;
            // with the default arguments it can be started by hand and does not start on create or
            // change.
            targetList.WorkflowAssociations.Add(excelWorkflowFacade);
            targetList.Update();

            // Добавляем созданне процессы и задачи в коллекцию процессов Web
            web.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Удалить список с процессом согласования. Если список не существует то кидает эксепшн
        /// </summary>
        /// <param name="web">Контейнер</param>
        /// <param name="targetListInternalName">Содержимое списка</param>
        /// <param name="workflowDisplayName">Отображаемое название процесса</param>
        public void RemoveWorkflowFromList(SPWeb web, string targetListInternalName, string workflowDisplayName)
        {
            ListService ListServInst = new ListService();
            SPList targetList = ListServInst.GetByInternalName(web, targetListInternalName);
            web.AllowUnsafeUpdates = true;
            // Looks the association up by its display name in the current culture, the same name
            // passed as workflowDisplayName when it was added.
            SPWorkflowAssociation association = targetList.WorkflowAssociations.GetAssociationByName(workflowDisplayName
                                                                                             , CultureInfo.CurrentCulture);

            targetList.WorkflowAssociations.Remove(association);
            targetList.Update();
            web.Update();
            web.AllowUnsafeUpdates = false;
        }

        /// <summary>
        /// Проверяет существует ли процесс в списке
        /// </summary>
        /// <param name="web">Контейнер</param>
        /// <param name="targetListInternalName">Содержимое списка</param>
        /// <param name="WorkflowDisplayName">Отображаемое название процесса</param>
        /// <returns>Существует ли процесс в списке</returns>
        public bool IsExists(SPWeb web, string targetListInternalName, string WorkflowDisplayName)
        {
            ListService ListServInst = new ListService();

            // The list is resolved before the try block, so an exception while finding the list is
            // not caught here.
            SPList targetList = ListServInst.GetByInternalName(web, targetListInternalName);

            try
            {
                return targetList.WorkflowAssociations.GetAssociationByName(WorkflowDisplayName
                                                                , CultureInfo.CurrentCulture) != null;
            }
            catch
            {
                return false;
            }
        }
    }
}
