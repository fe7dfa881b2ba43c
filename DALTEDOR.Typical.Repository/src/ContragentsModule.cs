/*
 * Supplies a repository for a contractors list, rebuilt on each read of ContractorsRepository. It
 * pairs a typed list item accessor with a mapper of four same-named fields, named by the list's
 * title.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class ContragentsModule
    {
        public ContragentsContractorsRepository ContractorsRepository
        {
            get
            {
                var repository = new ContragentsContractorsRepository();
                var itemAccessor = new ListItemAccessor<ContragentsContractorsEntity>();
                // ID is the only mapping passing true; Title, Name and Address pass false and keep
                // identical field and property names.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("Title", "Title", false),
                            new FieldToEntityPropertyMapping("Name", "Name", false),
                            new FieldToEntityPropertyMapping("Address", "Address", false),
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                itemAccessor.ListName = "Контрагенты";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }
    }
}
