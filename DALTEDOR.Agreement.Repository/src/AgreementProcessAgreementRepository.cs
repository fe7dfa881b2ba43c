/*
 * An empty subclass; AgreementModule.ProcessAgreementRepository gives it its accessor and
 * mappings.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementProcessAgreementRepository : BaseEntityRepository<AgreementProcessAgreementEntity>
    {

    }
}
