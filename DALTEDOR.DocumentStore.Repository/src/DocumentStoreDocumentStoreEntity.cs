/*
 * Holds one document store item, which carries only a title beyond the base entity.
 */
using DALTEDOR.Repository.Entities;

namespace DALTEDOR.DocumentStore.Repository
{
	public class DocumentStoreDocumentStoreEntity : BaseEntity
	{
		public string Title { get; set; }
	}
}
