/*
 * Builds a ready-to-use repository for a comments list on every read of CommentsRepository. The
 * getter creates a repository, a list item accessor typed to the comments entity and a field
 * mapper, then puts the mapper into the accessor and the accessor into the repository. Nothing is
 * cached, so two reads return two separate object graphs that share no state.
 */
using System.Collections.Generic;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class CommentsModule
    {
        public CommentsCommentsRepository CommentsRepository
        {
            get
            {
                // A new repository, accessor and mapper are built on each call, so a caller that
                // needs one repository for several operations should keep the returned instance.
                var repository = new CommentsCommentsRepository();
                var itemAccessor = new ListItemAccessor<CommentsCommentsEntity>();
                // Twelve mappings, each with the same name on both sides; only ID passes true as
                // the third argument.
                var itemFieldMapper =
                    new ListItemFieldMapper(new List<FieldToEntityPropertyMapping>
                        {
                            new FieldToEntityPropertyMapping("ID", "ID", true),
                            new FieldToEntityPropertyMapping("Web", "Web", false),
                            new FieldToEntityPropertyMapping("List", "List", false),
                            new FieldToEntityPropertyMapping("Item", "Item", false),
                            new FieldToEntityPropertyMapping("ItemURL", "ItemURL", false),
                            new FieldToEntityPropertyMapping("PhotoURL", "PhotoURL", false),
                            new FieldToEntityPropertyMapping("Employee", "Employee", false),
                            new FieldToEntityPropertyMapping("WebTitle", "WebTitle", false),
                            new FieldToEntityPropertyMapping("ListTitle", "ListTitle", false),
                            new FieldToEntityPropertyMapping("Comment", "Comment", false),
                            new FieldToEntityPropertyMapping("Author", "Author", false),
                            new FieldToEntityPropertyMapping("CommentsId", "CommentsId", false),
                        }.ToArray());
                itemAccessor.ListItemFieldMapper = itemFieldMapper;
                // The accessor gets no list ID or URL here, only this name.
                itemAccessor.ListName = "Комментарии";
                repository.ListItemAccessor = itemAccessor;

                return repository;
            }
        }
    }
}
