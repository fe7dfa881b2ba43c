/*
 * Entity for a counters list row holding a title and an integer counter.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.OfficeDocuments.Repository
{
	public class OfficeDocumentsCountersEntity : BaseEntity
    {
		public string Title { get; set; }
		
		public int Counter { get; set; }
		
    }
}
