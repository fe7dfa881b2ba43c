/*
 * Holds one row of the processes list, with Stage stored as a SharePoint lookup value.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementProcessAgreementEntity : BaseEntity
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public SPFieldLookupValue Stage { get; set; }
    }
}
