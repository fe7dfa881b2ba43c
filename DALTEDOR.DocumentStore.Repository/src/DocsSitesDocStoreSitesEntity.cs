/*
 * Holds one item of the document-store sites list, whose four string properties are filled from
 * the list fields of the same names.
 */
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.DocumentStore.Repository
{
	public class DocsSitesDocStoreSitesEntity : BaseEntity
	{
		public string Title { get; set; }
		public string WebUrl { get; set; }
		public string DocListTitle { get; set; }
		public string ListInternalName { get; set; }
	}
}
