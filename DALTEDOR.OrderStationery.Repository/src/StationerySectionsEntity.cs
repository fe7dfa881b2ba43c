/*
 * Section entity holding a Title and a CatalogLink stored as an SPFieldUrlValue.
 */
using DALTEDOR.Repository.Entities;
using Microsoft.SharePoint;

namespace DALTEDOR.OrderStationery.Repository
{
    public class StationerySectionsEntity: BaseEntity
    {
        public SPFieldUrlValue CatalogLink { get; set; }
        public string Title { get; set; }
    }
}
