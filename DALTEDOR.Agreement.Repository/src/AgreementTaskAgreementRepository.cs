/*
 * An empty subclass; AgreementModule.TaskAgreementRepository gives it its accessor and mappings.
 */
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Agreement.Repository
{
    public class AgreementTaskAgreementRepository : BaseEntityRepository<AgreementTaskAgreementEntity>
    {

    }
}
