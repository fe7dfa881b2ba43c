/*
 * Defines the office-plan entity (a title and a file URL) and a repository that adds nothing to
 * its base class.
 */
using Microsoft.SharePoint;
using DALTEDOR.Phones.SharePointDataModel;
using DALTEDOR.Repository.Repository;
using DALTEDOR.Repository.Entities;
using DALTEDOR.Caml;

namespace DALTEDOR.Phones.Repository
{
    // Планы офиса
    public class PhonesOfficePlansEntity : BaseEntity
    {
        public string Title { get; set; }
        public string FileRef { get; set; }
    }


    public class PhonesOfficePlansRepository : BaseEntityRepository<PhonesOfficePlansEntity>
    { 

    }
}
