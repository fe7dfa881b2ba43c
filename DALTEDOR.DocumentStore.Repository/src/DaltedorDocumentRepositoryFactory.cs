/*
 * Builds one instance of each of the three module classes when constructed and exposes them as
 * read-only properties, so callers reach every repository from a single object.
 */
namespace DALTEDOR.DocumentStore.Repository
{
	public class DaltedorDocumentRepositoryFactory
	{
		public DocumentStoreModule DocumentStoreModule { get; private set; }
		public InternalDocumentsModule InternalDocumentsModule { get; private set; }
		public DocsSitesModule DocsSitesModule { get; private set; }

		public DaltedorDocumentRepositoryFactory()
		{
			DocumentStoreModule = new DocumentStoreModule();
			InternalDocumentsModule = new InternalDocumentsModule();
			DocsSitesModule = new DocsSitesModule();
		}
	}
}
