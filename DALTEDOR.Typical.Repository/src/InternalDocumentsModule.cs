/*
 * Creates a repository for an internal documents list on each read of InternalDocumentsRepository.
 * A typed accessor receives a mapper for ID, Title and Created together with the list name, and a
 * new repository wraps that accessor.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class InternalDocumentsModule
    {
        public InternalDocumentsInternalDocumentsRepository InternalDocumentsRepository
        {
            get
            {
                var repository = new InternalDocumentsInternalDocumentsRepository();
                var itemAccessor = new ListItemAccessor<InternalDocumentsInternalDocumentsEntity>();
                // Created is mapped under the same name; ID alone passes true as the third
                // argument.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("Title", "Title", false),
                            new FieldToEntityPropertyMapping("Created", "Created", false),
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "Внутренние документы";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }
    }
}
