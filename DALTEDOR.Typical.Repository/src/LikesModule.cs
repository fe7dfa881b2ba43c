/*
 * Hands out the two repositories used for likes: one over individual like records and one over
 * per-item like counters. Each getter builds a new repository, accessor and mapper on every read,
 * and only the list name and the mapped fields differ. These mappings must cover the fields
 * filtered on by LikesLikesRepository and LikesLikesCounterRepository.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class LikesModule
    {
        public LikesLikesRepository LikesRepository
        {
            get
            {
                var repository = new LikesLikesRepository();
                var itemAccessor = new ListItemAccessor<LikesLikesEntity>();
                // WhoLike, List and Item are mapped here because GetEntityByUserListItem and
                // GetEntityByListItem filter on them.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("WhoLike", "WhoLike", false),
                            new FieldToEntityPropertyMapping("Web", "Web", false),
                            new FieldToEntityPropertyMapping("List", "List", false),
                            new FieldToEntityPropertyMapping("Item", "Item", false),
                            new FieldToEntityPropertyMapping("ItemURL", "ItemURL", false),
                            new FieldToEntityPropertyMapping("WebTitle", "WebTitle", false),
                            new FieldToEntityPropertyMapping("ListTitle", "ListTitle", false)
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                // The like-records accessor is bound to this name only.
                itemAccessor.ListName = "Понравившийся контент";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }

        public LikesLikesCounterRepository LikesCounterRepository
        {
            get
            {
                var repository = new LikesLikesCounterRepository();
                var itemAccessor = new ListItemAccessor<LikesLikesCounterEntity>();
                // ItemURLStr and ItemID must stay mapped: GetEntityByItemUrl and
                // GetEntitiesByUrlAndIds filter on them. ItemURL and ItemURLStr are kept as two
                // separate mappings.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("Title", "Title", false),
                            new FieldToEntityPropertyMapping("ItemURL", "ItemURL", false),
                            new FieldToEntityPropertyMapping("Count", "Count", false),
                            new FieldToEntityPropertyMapping("ItemURLStr", "ItemURLStr", false),
                            new FieldToEntityPropertyMapping("ItemID", "ItemID", false)
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                // This name differs from the likes list name above, so the two repositories read
                // different lists.
                itemAccessor.ListName = "Понравившийся контент: Агрегатор";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }
    }
}
