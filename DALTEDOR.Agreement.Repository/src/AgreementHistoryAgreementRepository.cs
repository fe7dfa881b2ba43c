/*
 * An empty subclass; AgreementModule.HistoryAgreementRepository gives it its accessor and
 * mappings.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementHistoryAgreementRepository : BaseEntityRepository<AgreementHistoryAgreementEntity>
    {

    }
}
