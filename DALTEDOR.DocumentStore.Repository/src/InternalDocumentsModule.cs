/*
 * Builds an internal documents repository each time its property is read. A new accessor maps the
 * ID, Title and Created fields to entity properties of the same names and is given the list name,
 * and separate reads share no accessor or mapping.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.DocumentStore.Repository
{
	public class InternalDocumentsModule
	{
		public InternalDocumentsInternalDocumentsRepository InternalDocumentsRepository
		{
			get
			{
				var repository = new InternalDocumentsInternalDocumentsRepository();
				var accessor = new ListItemAccessor<InternalDocumentsInternalDocumentsEntity>();
				var mapping = new List<FieldToEntityPropertyMapping>
				{
					new FieldToEntityPropertyMapping("ID", "ID", true),
					new FieldToEntityPropertyMapping("Title", "Title", false),
					new FieldToEntityPropertyMapping("Created", "Created", false)
				};
				accessor.ListItemFieldMapper = new ListItemFieldMapper(mapping.ToArray());
				accessor.ListName = "Внутренние документы";
				// The accessor is assigned last, once its mapper and list name are in place.
				repository.ListItemAccessor = accessor;
				return repository;
			}
		}
	}
}
