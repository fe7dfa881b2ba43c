/*
 * Makes CreateQueryByField build a not-equal query from the field data, replacing the equality
 * query the parent class builds.
 */
namespace DALTEDOR.SharePoint.Interoperation.Service
{
    using Microsoft.SharePoint;

    using DALTEDOR.Core;

    public class GetByNeqQueryService : GetByQueryService
    {
        public override SPQuery CreateQueryByField(FieldData fieldData)
        {
            CheckHelper.CheckNull(fieldData, "fieldData");

            return base.CreateNeqQuery(fieldData);
        }
    }
}
