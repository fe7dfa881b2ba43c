/*
 * Repository for numeration template entities with no members beyond its base.
 */
using DALTEDOR.Repository.Repository;
using DALTEDOR.Caml;
using Microsoft.SharePoint;

namespace DALTEDOR.OfficeDocuments.Repository
{ 
    public class OfficeDocumentsNumeration_templatesRepository : BaseEntityRepository<OfficeDocumentsNumeration_templatesEntity>
    {}
}
