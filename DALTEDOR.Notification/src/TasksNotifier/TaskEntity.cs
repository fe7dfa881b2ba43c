/*
 * Task list item model: body text, assigned principal, status and optional due date, on top of the
 * base list entity.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;
using System;

namespace DALTEDOR.Notification.TasksNotifier
{
    public class TaskEntity : BaseGenericListEntity
    {
        public string Body { get; set; }
        public SPFieldUserValue AssignedTo { get; set; }
        public string Status { get; set; }
        public DateTime? DueDate { get; set; }
    }
}
