/*
 * Entity for a task list item, plus checks that decide who may see or edit a task. Access rules
 * combine list permission, authorship and the first assignee, which may be a user or a group. The
 * members that reach ListItem need an entity loaded from a list.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Repository.Entities;
using DALTEDOR.SharePoint.Interoperation;
using Daltedor.TaskExecution.Core;
using DALTEDOR.Core;

namespace Daltedor.TaskExecution.Repository
{
    public class TasksExecutionTaskExecutionListEntity : BaseEntity
    {
        public string Title { get; set; }

        public string Body { get; set; }

        public string ExecutionNote { get; set; }

        public TaskStatus Status { get; set; }

        public SPFieldUserValue Author { get; set; }

        public DateTime TaskCreated { get; set; }

        public DateTime? DueDate { get; set; }

        public SPFieldUserValueCollection AssignedTo { get; set; }

        public string TaskChainIds { get; set; }

        public bool IsRedirectedTask { get; set; }

        public SPFieldUrlValue DocumentLink { get; set; }

        public SPFieldUserValue Editor { get; set; }

        public bool UserIsAuthor(SPUser user)
        {
            return user.ID == Author.User.ID;
        }



        /// <summary>
        /// Only the first assignee is compared with the author. A null or empty AssignedTo gives
        /// false.
        /// </summary>
        public bool ExecutorIsAuthor
        {
            get { return AssignedTo != null && AssignedTo.Count > 0 && AssignedTo[0].LookupId == Author.LookupId; }

        }


        public bool UserHaveFullAccessToTask(SPUser user)
        {
            return ListItem.ParentList.DoesUserHavePermissions(user, SPBasePermissions.ManagePermissions) || UserIsAuthor(user);
        }
        

        /// <summary>
        /// True only when the user lacks full access and the first assignee is someone else or a
        /// group the user is not in; later assignees are ignored. For a group, the current user is
        /// tested with ContainsCurrentUser and any other user by scanning their groups. For
        /// example, group 7 checked against a user in groups 3 and 7 gives false.
        /// </summary>
        public bool UserHaventAccessToTask(SPWeb web, SPUser user)
        {
            if (!UserHaveFullAccessToTask(user) && AssignedTo != null && AssignedTo.Count > 0)
            {
                SPFieldUserValue person = AssignedTo[0];
                SPUser assignedUser = person.User;
                if (assignedUser != null && user.ID != assignedUser.ID)
                    return true;

                if (assignedUser == null)
                {
                    SPGroup assignedGroup = web.SiteGroups.GetByID(person.LookupId);
                    return user.ID == web.CurrentUser.ID ? !assignedGroup.ContainsCurrentUser : !user.Groups.Cast<SPGroup>().Any(g => g.ID == assignedGroup.ID);

                }
            }
            return false;
        }

        /// <summary>
        /// Body, ExecutionNote, Status and DocumentLink are not compared, so edits to them alone
        /// return false. Dates are rounded through the web before they are compared.
        /// </summary>
        public bool CheckNonExecutorPropertiesChanged(SPWeb web, TasksExecutionTaskExecutionListEntity newEntity)
        {
            var isTitleChanged = this.Title != newEntity.Title;
            var isEndDateChanged = this.DueDate.RoundDate(web) != newEntity.DueDate.RoundDate(web);
            var isStartDateChanged = this.TaskCreated.RoundDate(web) != newEntity.TaskCreated.RoundDate(web);
            var isAssignedToChanged = !this.AssignedTo.EqualsUserValueCollection(newEntity.AssignedTo);

            return isTitleChanged || isEndDateChanged || isStartDateChanged || isAssignedToChanged;
        }

        public string DisplayFormUrl
        {
            get { return ListItem.ParentList.DefaultDisplayFormUrl + "?ID=" + ID; }
        }
    }
}
