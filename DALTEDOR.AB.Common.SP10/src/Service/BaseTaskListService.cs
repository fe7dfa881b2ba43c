/*
 * Selects tasks from a task list. GetNotComplitedTaskList queries the list through the query
 * service on the text field Status with a fixed status value. GetAfterDueDateTaskList keeps those
 * results whose due date is set and earlier than the given date. A new query service is created on
 * each property access.
 */
using System.Web;
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using DALTEDOR.AB.Common.Util;
using System.Collections.Generic;
using DALTEDOR.AB.Common.SP10.Entity;
namespace  DALTEDOR.AB.Common.SP10.Service
{
    public class BaseTaskListService
    {
        public virtual List<SPListItem> GetNotComplitedTaskList(SPList list)
        {
            CheckHelper.CheckNull(list, "list");
            return GetByNeqQueryService.GetItemListByQuery(list, "Status","Text","Завершенные");
        }
        public virtual List<SPListItem> GetAfterDueDateTaskList(SPList list, DateTime currentDate)
        {
            CheckHelper.CheckNull(list, "list");
            CheckHelper.CheckNull(currentDate, "currentDate");
            List<SPListItem> afterDueDateTaskList = new List<SPListItem>();
            List<SPListItem> taskAfterDueDateList = GetNotComplitedTaskList(list);
            foreach (SPListItem item in taskAfterDueDateList)
            {
                AddAfterDueDateTaskList(item, currentDate, afterDueDateTaskList); 
            }
            return afterDueDateTaskList;
        }
        protected virtual void AddAfterDueDateTaskList
            (SPListItem activeTask, DateTime currentDate, List<SPListItem> afterDueDateTaskList)
        {
            CheckHelper.CheckNull(activeTask, "activeTask");
            CheckHelper.CheckNull(currentDate, "currentDate");
            CheckHelper.CheckNull(afterDueDateTaskList, "afterDueDateTaskList");
            // Tasks without a DueDate value are left out.
            if (activeTask["DueDate"] != null)
            {
                DateTime date = (DateTime)activeTask["DueDate"];
                // MaxValue and MinValue count as no due date. The comparison is strict and
                // includes the time of day: a due date one day before currentDate qualifies, while
                // one equal to it does not.
                if (date != DateTime.MaxValue && date != DateTime.MinValue && date < currentDate)
                {
                    afterDueDateTaskList.Add(activeTask);
                }
            }
        }
    
     
        public BaseGetByNeqQueryService GetByNeqQueryService { get { return new BaseGetByNeqQueryService(); } }
     
        
    }
}
