using System.ServiceModel;
using System.ServiceModel.Web;

namespace Daltedor.TaskExecution
{
    /// <summary>
    /// Интерфейс сервиса взаимодействия с приложением исполнения поручений
    /// </summary>
    [ServiceContract]
    public interface ITaskExecutionService
    {
        /// <summary>
        /// Проверить наличие пользователя в рабочей группе
        /// </summary>
        /// <param name="webUrl">Адрес сервера</param>
        /// <returns>Результат проверки</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        string CheckUserInGroup(string webUrl);

        /// <summary>
        /// Изменить статус задачи
        /// </summary>
        /// <param name="webUrl">Адрес сервера</param>
        /// <param name="taskStatus">Новый статус задачи</param>
        /// <param name="taskIds">Список ID задач</param>
        /// <param name="comment">Комментарий, ведущий к изменению задачи</param>
        /// <returns>Результат изменения</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        string ChangeTaskStatus(string webUrl, string taskStatus, string[] taskIds, string comment);
    }
}
