/*
 * Builds a new document store repository on each read of its property. It maps the ID and Title
 * fields to entity properties of the same names, sets the list name and attaches the accessor to
 * the repository.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.DocumentStore.Repository
{
	public class DocumentStoreModule
	{
		public DocumentStoreDocumentStoreRepository DocumentStoreRepository
		{
			get
			{
				var repository = new DocumentStoreDocumentStoreRepository();
				var accessor = new ListItemAccessor<DocumentStoreDocumentStoreEntity>();
				var mapping = new List<FieldToEntityPropertyMapping>
				{
					new FieldToEntityPropertyMapping("ID", "ID", true),
					new FieldToEntityPropertyMapping("Title", "Title", false)
				};
				// ToArray copies the mappings, so the mapper no longer depends on the local list.
				accessor.ListItemFieldMapper = new ListItemFieldMapper(mapping.ToArray());
				accessor.ListName = "Хранилище документов";
				repository.ListItemAccessor = accessor;
				return repository;
			}
		}
	}
}
