/*
 * Entity for a numeration templates row holding a title and template text.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.OfficeDocuments.Repository
{
	public class OfficeDocumentsNumeration_templatesEntity : BaseEntity
    {
		public string Title { get; set; }
		
		public string Template { get; set; }
		
    }
}
