/*
 * Entity for one order element: lookup values for its order, catalog element and nomenclature,
 * plus a nullable integer Number.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationeryOrdersElementsEntity : BaseEntity
    {
        public SPFieldLookupValue StationeryOrder { get; set; }
        public SPFieldLookupValue CatalogElement { get; set; }
        public int? Number { get; set; }
        public SPFieldLookupValue Nomenclature { get; set; }
    }
}
