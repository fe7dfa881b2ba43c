/*
 * Turns every lookup of BaseGetByQueryService into a not-equal match: its overloads return items
 * whose field differs from the given value, across all folders and without the Title ordering.
 */
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseGetByNeqQueryService : BaseGetByQueryService
    {
        #region Get

        protected override SPQuery CreateQueryByField(string fieldName, string fieldType, string matchValue)
        {
            CheckHelper.CheckNull(fieldName, "fieldName");
            CheckHelper.CheckNull(fieldType, "fieldType");
            CheckHelper.CheckNull(matchValue, "matchValue");

            return CreateNeqQueryByField(fieldName, fieldType, matchValue);
        }

        #endregion
    }
}
