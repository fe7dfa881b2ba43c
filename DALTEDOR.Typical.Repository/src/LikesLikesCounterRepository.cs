/*
 * Reads like-counter entries through the accessor that LikesModule attaches to this repository, so
 * the ListItemAccessor property must be set before either method is called. Both methods build
 * CAML queries from DALTEDOR.Caml filters on ItemURLStr, and one also filters on ItemID.
 */
using System.Linq;
using Microsoft.SharePoint;
using DALTEDOR.Caml;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Typical.Repository
{
    public class LikesLikesCounterRepository : BaseEntityRepository<LikesLikesCounterEntity>
    {
        /// <summary>
        /// Получить по урлу
        /// </summary>
        public LikesLikesCounterEntity GetEntityByItemUrl(SPWeb web, string itemDispFormServerRelativeUrl)
        {
            var filter = new Filter(FilterType.Eq, "ItemURLStr", itemDispFormServerRelativeUrl, FilterValueType.Text);

            var query = new Query { Where = filter };

            // The third argument is 1 here; the null check guards FirstOrDefault, which would
            // throw on a null array.
            var likesLikesCounter = ListItemAccessor.GetEntities(query, web, 1);

            if (likesLikesCounter == null)
                return null;

            return likesLikesCounter.FirstOrDefault();
        }

        /// <summary>
        /// Получение сущностей чере ID и Url
        /// </summary>
        /// <param name="web">Веб</param>
        /// <param name="formRelativeUrl">Ифнормация для формирования Url</param>
        /// <param name="ids">Массив id</param>
        /// <returns>Массив сущностей</returns>
        public LikesLikesCounterEntity[] GetEntitiesByUrlAndIds(SPWeb web, string formRelativeUrl, int[] ids)
        {
            // BeginsWith, not Eq, so every item whose ItemURLStr starts with formRelativeUrl is a
            // candidate.
            var urlFilter = new Filter(FilterType.BeginsWith, "ItemURLStr", formRelativeUrl, FilterValueType.Text);

            ComplexExpression complexExpression = null;
            Filter idFilter = null;

            // ids must not be null, since foreach over null throws. Trace: [] leaves both
            // variables null; [5] sets only idFilter; [5,7] gives f5 + f7; [5,7,9] gives (f5 + f7)
            // + f9. Duplicate ids are not removed.
            foreach (int id in ids)
            {
                var newIdfilter = new Filter(FilterType.Eq, "ItemID", id, FilterValueType.Number);

                if (idFilter == null)
                {
                    idFilter = newIdfilter;
                    continue;
                }

                if (complexExpression == null)
                {
                    complexExpression = idFilter + newIdfilter;
                    continue;
                }

                complexExpression = complexExpression + newIdfilter;
            }

            var query = new Query();

            // The URL filter is joined with *: to the chain when there are two or more ids, to the
            // single filter for one id, and used alone when ids is empty.
            if (complexExpression != null)
                query.Where = urlFilter * complexExpression;

            else if (idFilter != null)
            {
                query.Where = urlFilter * idFilter;
            }
            else
                query.Where = urlFilter;

            // The third argument here is 50.
            return ListItemAccessor.GetEntities(query, web, 50);
        }
    }
}
