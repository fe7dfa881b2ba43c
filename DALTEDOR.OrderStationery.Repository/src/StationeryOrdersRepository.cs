/*
 * Loads the order entities whose ID appears in the given array. It uses one CAML equality filter
 * or an Or of several, executed through the list accessor.
 */
using System.Linq;
using Caml = DALTEDOR.Caml;
using DALTEDOR.Repository.Repository;
using Microsoft.SharePoint;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationeryOrdersRepository : BaseEntityRepository<StationeryOrdersEntity>
    {
        public StationeryOrdersEntity[] GetOrderElementsIds(SPWeb web, int[] ids)
        {
            Caml.Query query = new Caml.Query();

            // Returning early on empty input means no unfiltered query is ever sent. A null array
            // throws in Count().
            if (ids.Count() == 0)
                return new StationeryOrdersEntity[0];

            if (ids.Count() > 1)
            {
                // Unlike the order-elements query, these filters compare the numeric ID field. For
                // example, {2, 9} gives ID = 2 Or ID = 9, while {5} takes the else branch as ID =
                // 5.
                Caml.ComplexExpression expresion = new Caml.ComplexExpression { Operator = Caml.Operator.Or };
                foreach (int id in ids)
                {
                    expresion.Expressions.Add(new Caml.Filter(Caml.FilterType.Eq, "ID", id, Caml.FilterValueType.Number));
                    query.Where = expresion;
                }
            }
            else
                query.Where = new Caml.Filter(Caml.FilterType.Eq, "ID", ids[0], Caml.FilterValueType.Number);
            
            StationeryOrdersEntity[] entities = ListItemAccessor.GetEntities(query, web);
            return entities;
        }
    }
}
