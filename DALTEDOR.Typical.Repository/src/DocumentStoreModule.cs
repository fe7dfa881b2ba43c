/*
 * Builds a repository for a document library each time DocumentStoreRepository is read. It wires a
 * typed accessor, a two-field mapper and the library's name into a fresh repository and returns it
 * uncached.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class DocumentStoreModule
    {
        public DocumentStoreDocumentStoreRepository DocumentStoreRepository
        {
            get
            {
                var repository = new DocumentStoreDocumentStoreRepository();
                var itemAccessor = new ListItemAccessor<DocumentStoreDocumentStoreEntity>();
                // Only ID and Title are mapped; ID is the only one passing true as the third
                // argument.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("Title", "Title", false)
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "Хранилище документов";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }
    }
}
