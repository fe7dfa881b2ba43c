/*
 * Supplies BaseSpContentDbService with an UPDATE that sets NextAvailableId to 1 in AllListsAux for
 * the row whose ListID equals par[0]. par[0] is bound as @ListID, and null becomes DBNull.
 */
using System;
using System.Data.SqlClient;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Util;

namespace DALTEDOR.AB.Common.SP10.Service
{
    public class BaseIntIdResetService : BaseSpContentDbService
    {
        protected override string CreateScript(params String[] par)
        {
            CheckHelper.CheckNull(par, "par");

            return "Update AllListsAux Set NextAvailableId=1 where ListID=@ListID";
        }

        protected override void AddParameters(SqlCommand command, params string[] par)
        {
            command.Parameters.AddWithValue("@ListID", (object)par[0] ?? DBNull.Value);
        }
    }
}
