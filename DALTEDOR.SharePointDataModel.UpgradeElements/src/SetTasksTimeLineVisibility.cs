/*
 * Shows or hides the task timeline of a task web part, found by title on a page given by a
 * relative URL. The work is delegated to WebPartService, and rollback does nothing.
 */
using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace DALTEDOR.SharePointDataModel.UpgradeElements
{
    /// <summary>
    /// Задает видимость Временной шкалы задач
    /// </summary>
    public class SetTasksTimeLineVisibility : IUpgardeElement
    {
        /// <summary>
        /// Vебпарт "Мои задачи"
        /// </summary>
        public String TasksWebPartTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Страница для поиска вэбпарта (относительная)
        /// </summary>
        public String PageUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Видимость таймлайн задач
        /// </summary>
        public Boolean IsVisible
        {
            get;
            set;
        }

        public void Apply(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
            // The page URL, web part title and visibility flag go unchanged to the service in one
            // call.
            WebPartServiceInst.SetTasksTimeLineVisibility(web, PageUrl, TasksWebPartTitle, IsVisible);
        }

        public void Rollback(DataModel model, SPWeb web, IDictionary<String, Object> context)
        {
        }

        /// <summary>
        /// Defaults are empty strings and false, so an element with no settings asks the service to
        /// hide the timeline.
        /// </summary>
        public SetTasksTimeLineVisibility()
        {
            TasksWebPartTitle = String.Empty;
            PageUrl = String.Empty;
            IsVisible = false;
        }

        /// <summary>
        /// A new service instance is created on every access.
        /// </summary>
        internal DALTEDOR.SharePoint.Interoperation.Service.WebPartService WebPartServiceInst
        {
            get
            {
                return new DALTEDOR.SharePoint.Interoperation.Service.WebPartService();
            }
        }
    }
}
