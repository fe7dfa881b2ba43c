/*
 * Builds a SQL UPDATE that sets NextAvailableId back to 1 for one list in AllListsAux.
 */
using Microsoft.SharePoint;
using DALTEDOR.Core;

namespace DALTEDOR.SharePoint.Interoperation.Service
{
    internal class IntIdResetService : SpContentDbService
    {
        /// <summary>
        /// executed for SQL server.
        /// </summary>
        /// <param name="par">0 - list template id</param>
        protected override string CreateScript(params string[] par)
        {
            CheckHelper.CheckNull(par, "par");
            // Null becomes empty, and single quotes are doubled so the id stays within the quoted
            // literal.
            string listId = (par[0] ?? string.Empty).Replace("'", "''");
            string sql = string.Format("Update AllListsAux Set NextAvailableId=1 where ListID='{0}'", listId);
            return sql;
        }
    }
}
