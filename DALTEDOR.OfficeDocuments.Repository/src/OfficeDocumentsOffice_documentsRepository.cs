/*
 * Queries registration cards through the inherited ListItemAccessor, either by documents linking
 * to a given ID or by a set of item IDs. Both queries set Recursive before running.
 */
using DALTEDOR.Repository.Repository;
using DALTEDOR.Caml;
using Microsoft.SharePoint;

namespace DALTEDOR.OfficeDocuments.Repository
{ 
    public class OfficeDocumentsOffice_documentsRepository : BaseEntityRepository<OfficeDocumentsOffice_documentsEntity>
    {
		/// <summary>
		/// Returns every card whose ConnectDocs multi-lookup contains docId, matched with an Eq
		/// filter of LookupMulti type.
		/// </summary>
		public OfficeDocumentsOffice_documentsEntity[] GetAllDocumentsWithConnectedDocs(SPWeb web, int docId)
        {
            var query = new DALTEDOR.Caml.Query();
            query.Where = new Filter(FilterType.Eq, "ConnectDocs", docId, FilterValueType.LookupMulti);
            query.Recursive = true;
            var result = ListItemAccessor.GetEntities(query, web);
            return result;
        }

        /// <summary>
        /// Chooses among three paths by the number of IDs: an empty array returns an empty result
        /// with no query, and one ID uses a direct lookup. A null array throws when Length is read.
        /// </summary>
        public OfficeDocumentsOffice_documentsEntity[] GetDocumentsByIds(SPWeb web, int[] docIds)
        {
            if (docIds.Length == 0)
            {
                return new OfficeDocumentsOffice_documentsEntity[0];
            }
            else if (docIds.Length == 1)
            {
                return new OfficeDocumentsOffice_documentsEntity[] { ListItemAccessor.GetEntityById(docIds[0], web) };                
            }
            else
            {
                var query = new DALTEDOR.Caml.Query();
                // For ids {3, 7, 9}, this builds three ID Eq filters joined by Or into one query.
                var compExp = new ComplexExpression();
                compExp.Operator = Operator.Or;

                foreach (var id in docIds)
                    compExp.Expressions.Add(new Filter(FilterType.Eq, "ID", id, FilterValueType.Int));

                query.Where = compExp;
                query.Recursive = true;
                var result = ListItemAccessor.GetEntities(query, web);
                return result;
            }
        }
    }
}
