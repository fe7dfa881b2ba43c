/*
 * Declares a class with no members in the repository namespace.
 */
using Microsoft.SharePoint;
using DALTEDOR.Phones.SharePointDataModel;
using DALTEDOR.Repository.Repository;

namespace DALTEDOR.Phones.Repository
{
    public class SPReportingReportPatternsRepository
    {
    }
}
