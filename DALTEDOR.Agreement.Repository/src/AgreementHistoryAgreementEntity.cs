/*
 * Holds one row of the history list. AgreementModule maps every property here to a field of the
 * same name, and ID, Modified and Created are the mappings flagged true.
 */
using DALTEDOR.Repository.Entities;
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementHistoryAgreementEntity : BaseEntity
    {
        public DateTime Modified { get; set; }
        public DateTime Created { get; set; }
        public string Event { get; set; }
        public string WorkflowInstance { get; set; }
        public string WorkflowAssociation { get; set; }
        public string WorkflowTemplate { get; set; }
        public string List { get; set; }
        public int Item { get; set; }
        /// <summary>
        /// User, Author and Editor are SPFieldUserValue, so each holds a single user, not a
        /// collection.
        /// </summary>
        public SPFieldUserValue User { get; set; }
        public DateTime Occured { get; set; }
        public int Group { get; set; }
        public string Outcome { get; set; }
        public int Duration { get; set; }
        public string Description { get; set; }
        public string Data { get; set; }
        public SPFieldUserValue Author { get; set; }
        public SPFieldUserValue Editor { get; set; }
    }
}
