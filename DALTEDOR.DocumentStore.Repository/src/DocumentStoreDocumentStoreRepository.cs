/*
 * Adds no members, so all behaviour comes from the base repository.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.DocumentStore.Repository
{
	public class DocumentStoreDocumentStoreRepository : BaseEntityRepository<DocumentStoreDocumentStoreEntity>
	{
	}
}
