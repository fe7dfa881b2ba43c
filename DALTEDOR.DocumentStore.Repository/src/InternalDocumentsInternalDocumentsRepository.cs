/*
 * Adds no members, so all querying comes from the base repository.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.DocumentStore.Repository
{
	public class InternalDocumentsInternalDocumentsRepository : BaseEntityRepository<InternalDocumentsInternalDocumentsEntity>
	{
	}
}
