/*
 * An empty subclass; AgreementModule.StagesAgreementRepository gives it its accessor and mappings.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementStagesAgreementRepository : BaseEntityRepository<AgreementStagesAgreementEntity>
    {

    }
}
