/*
 * Assembles a ready-to-use sites repository. It creates the repository and an accessor, maps each
 * list field to the entity property of the same name, sets the list name and attaches the
 * accessor. The getter builds a new repository and accessor on every read, so separate reads share
 * no state.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.DocumentStore.Repository
{
	public class DocsSitesModule
	{
		public DocsSitesDocStoreSitesRepository DocStoreSitesRepository
		{
			get
			{
				var repository = new DocsSitesDocStoreSitesRepository();
				var accessor = new ListItemAccessor<DocsSitesDocStoreSitesEntity>();
				var mapping = new List<FieldToEntityPropertyMapping>
				{
					new FieldToEntityPropertyMapping("ID", "ID", true),
					new FieldToEntityPropertyMapping("Title", "Title", false),
					new FieldToEntityPropertyMapping("WebUrl", "WebUrl", false),
					new FieldToEntityPropertyMapping("DocListTitle", "DocListTitle", false),
					new FieldToEntityPropertyMapping("ListInternalName", "ListInternalName", false)
				};
				accessor.ListItemFieldMapper = new ListItemFieldMapper(mapping.ToArray());
				accessor.ListName = "Сайты хранилищ документов";
				// The accessor is attached only after its mapper and list name are set, so the
				// repository is returned fully configured.
				repository.ListItemAccessor = accessor;
				return repository;
			}
		}
	}
}
