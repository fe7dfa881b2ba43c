/*
 * Fetches the order elements that belong to a set of orders. It builds a CAML filter on the
 * StationeryOrder lookup and runs it through the repository's list accessor.
 */
using System.Linq;
using Caml = DALTEDOR.Caml;
using DALTEDOR.Repository.Repository;
using Microsoft.SharePoint;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationeryOrdersElementsRepository : BaseEntityRepository<StationeryOrdersElementsEntity>
    {
        public StationeryOrdersElementsEntity[] GetOrderElementsByOrders(SPWeb web, int[] ordersIds)
        {
            Caml.Query query = new Caml.Query();

            // An empty id array returns an empty result without sending a query. A null array
            // makes Count() throw ArgumentNullException.
            if (ordersIds.Count() == 0)
                return new StationeryOrdersElementsEntity[0];

            if (ordersIds.Count() > 1)
            {
                // Several ids become one Or of lookup equality filters. For example, {3, 7} gives
                // StationeryOrder = 3 Or StationeryOrder = 7.
                Caml.ComplexExpression expression = new Caml.ComplexExpression { Operator = Caml.Operator.Or };
                foreach (int id in ordersIds)
                {
                    expression.Expressions.Add(new Caml.Filter(Caml.FilterType.Eq, "StationeryOrder", id, Caml.FilterValueType.Lookup));
                    query.Where = expression;
                }
            }
            else
                query.Where = new Caml.Filter(Caml.FilterType.Eq, "StationeryOrder", ordersIds[0], Caml.FilterValueType.Lookup);
            
            StationeryOrdersElementsEntity[] entities = ListItemAccessor.GetEntities(query, web);
            return entities;
        }
    }
}
