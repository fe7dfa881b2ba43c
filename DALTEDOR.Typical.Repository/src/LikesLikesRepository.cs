/*
 * Queries a likes list through the accessor that LikesModule assigns, combining filters with *
 * before passing them to GetEntityUsingExpression. That method runs any expression as a query, and
 * the other two methods only build expressions for it.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class LikesLikesRepository : BaseEntityRepository<LikesLikesEntity>
    {
        /// <summary>
        /// Получить сущность по пользователю, листу и айтему
        /// </summary>
        public LikesLikesEntity GetEntityByUserListItem(SPWeb web, int userID, Guid listID, int itemID)
        {
            var filter = new Filter(FilterType.Eq, "WhoLike", userID, FilterValueType.User);

            // The Guid goes through its default ToString, lowercase hex in hyphenated groups, so a
            // match depends on the List field holding that same text.
            var filterTwo = new Filter(FilterType.Eq, "List", listID.ToString(), FilterValueType.Text);

            var filterThree = new Filter(FilterType.Eq, "Item", itemID, FilterValueType.Number);

            // The three filters on WhoLike, List and Item are combined with *, and at most the
            // first match is returned.
            var entity = GetEntityUsingExpression(web, filter * filterTwo * filterThree);

            if (entity == null)
                return null;

            return entity.FirstOrDefault();
        }

        /// <summary>
        /// Получить сущность по листу и айтему
        /// </summary>
        public LikesLikesEntity[] GetEntityByListItem(SPWeb web, Guid listID, int itemID)
        {
            var filter = new Filter(FilterType.Eq, "List", listID.ToString(), FilterValueType.Text);

            var filterTwo = new Filter(FilterType.Eq, "Item", itemID, FilterValueType.Number);

            return GetEntityUsingExpression(web, filter * filterTwo);
        }

        /// <summary>
        /// Получить сущность use expression
        /// </summary>
        public LikesLikesEntity[] GetEntityUsingExpression(SPWeb web, IExpression expr)
        {
            var query = new Query { Where = expr };
            // Unlike the counter repository, no third argument is passed to GetEntities here; the
            // result is returned as is, including null.
            var likesLike = ListItemAccessor.GetEntities(query, web);

            if (likesLike == null)
                return null;

            return likesLike;
        }
    }
}
