/*
 * Holds the settings for creating a content database: server, name, credentials, site count limits
 * and initial status. The constructor sets the warning limit to 2000 sites and the maximum to
 * 5000, and sets Status to the integer value of SPObjectStatus.Online, so a caller only has to
 * fill in the connection details.
 */
using Microsoft.SharePoint.Administration;

namespace DALTEDOR.SharePoint.Interoperation.Entity
{
    /// <summary>
    /// Данные о базе данных, необходимые при создании
    /// </summary>
    public class ContentDBCreationalData
    {
        /// <summary>
        /// SQL Сервер
        /// </summary>
        public string DbServer { get; set; }
        /// <summary>
        /// Имя базы данных
        /// </summary>
        public string DbName { get; set; }
        /// <summary>
        /// Пользователь, который владеет этой базой
        /// </summary>
        public string DbUserName { get; set; }
        /// <summary>
        /// Пароль подключения к базе
        /// </summary>
        public string DbPassword { get; set; }
        /// <summary>
        /// Если пороговое значение количество сайтов в этой БД данных пользователей, 
        /// при котором система отобразит предупреждение. Для разрешения этой проблемы, создайте 
        /// дополнительную базу данных для содержимого.
        /// </summary>
        public int WarningSiteCount { get; set; }
        /// <summary>
        /// Если максимальное количество сайтов в этой В самых разных предметах, 
        /// при котором создается новый сайт.
        /// </summary>
        public int MaxSiteCount { get; set; }
        /// <summary>
        /// Kept as an int rather than an SPObjectStatus, so it must be cast back to SPObjectStatus
        /// to be read as a status.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Данные о базе данных, необходимые при создании
        /// </summary>
        public ContentDBCreationalData()
        {
            WarningSiteCount = 2000;
            MaxSiteCount = 5000;
            Status = (int)SPObjectStatus.Online;
        }
    }
}
