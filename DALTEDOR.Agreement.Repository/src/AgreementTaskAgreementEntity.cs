/*
 * Holds one row of the task list. StartDate and DueDate are non-nullable DateTime, so a task
 * always carries both dates on the entity.
 */
using DALTEDOR.Repository.Entities;
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementTaskAgreementEntity : BaseEntity
    {
        public string Title { get; set; }
        public double PercentComplete { get; set; }
        public string Priority { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public SPFieldUserValue AssignedTo { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Predecessors is a lookup collection, so a task can refer to several other items.
        /// </summary>
        public SPFieldLookupValueCollection Predecessors { get; set; }
        public string Status { get; set; }
        public SPRelatedFieldCollection RelatedItems { get; set; }
    }
}
