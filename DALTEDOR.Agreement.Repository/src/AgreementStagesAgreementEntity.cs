/*
 * Holds one row of the stages list. The field types decide the shapes: one earlier stage as a
 * lookup, several users, and MaxDuration as an int.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementStagesAgreementEntity : BaseEntity
    {
        public string Title { get; set; }
        public SPFieldLookupValue PrevStage { get; set; }
        public SPFieldUserValueCollection Users { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// MaxDuration is a non-nullable int, so it cannot be null on the entity.
        /// </summary>
        public int MaxDuration { get; set; }
        public string TaskTitle { get; set; }
        public string TaskDescription { get; set; }
        public string TaskPriority { get; set; }
    }
}
